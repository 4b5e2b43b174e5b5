using UnityEngine;
public class Core_KeyEscape : Core {
    private bool isToNext = true;
    private float ToNextTime;
    private bool isNeedDelay;
    void Awake()
    {
       base.Awake();
       ForKeyEscape.CurrentMessege = string.Empty;       
    }
	// Use this for initialization
	void Start () {
	}


    void OnGUI()
    {
        Event e = Event.current;
        // Escape is ignored for half a second after it fires, so one press cannot close a dialog
        // and then quit; OnGUI runs several times a frame, so the wait is kept by Time.time.
        if (isNeedDelay)
        {
            if (Time.time > ToNextTime) { isNeedDelay = false; isToNext = true; }
        }
        if ((e.isKey && e.keyCode == KeyCode.Escape)&&isToNext) { 
            switch(ForKeyEscape.CurrentMessege)
            {
                // An empty message means no dialog is open, so Escape quits.
                case "":Application.Quit();break;
                default:_SendMessege(ForKeyEscape.CurrentMessege, number, ForKeyEscape.toCore);break;
            }           
	    isNeedDelay = true;
	    ToNextTime = Time.time + 0.5f;
            isToNext = false;
        }
    }
	
}
