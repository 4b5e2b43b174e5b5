/*
 * Drives one deck's AudioSource: play and pause from a Power button, scrubbing from a dragged
 * panel or progress thumb, and a progress bar that follows playback. Pressing the drag panel or
 * the thumb silences the source by setting pitch and volume to 0. Each drag step sets the playback
 * time from diod.value and a pitch scaled by how far the position moved, and schedules PitchToZero
 * to silence it again, while LateUpdate restores the volume to Mvolume. Mvolume is written by the
 * crossfader and is the level restored after scrubbing. Play state is saved to PlayerPrefs
 * whenever it changes.
 */
using UnityEngine;
public class CorePitch : Core {
	
	public GameObject _Control;
	public UIScrollView _scrollview;
	/// <summary>
	/// Holds the playback position in 0..1; FixedUpdate writes it while the panel is not held, and
	/// the onChange bound in Awake copies it to Progress.
	/// </summary>
	public UIProgressBar diod;
	public UISlider Progress;
	public GameObject Thumb;
	public GameObject Power;
	public float Mvolume;
	/// <summary>
	/// Value of diod at the previous drag step; DeltaValue is the change since then.
	/// </summary>
	private float CurrentValue;
	private float DeltaValue;
	private float DeltaSamples;
	private bool isHandel = false;
	private bool isNeedVolume = false;
	private bool isHandelProgress = false;
	private string play_on;
	private string play_off;
	private string pause_on;
	private string pause_off;
	private bool savedPlaying;
	[HideInInspector]public bool isPlaying;
	public override void _OnPress(GameObject obj, bool ispressed)
	{
		switch(GetFunc(obj))
		{
		case "HandelProgress":
			isHandelProgress=ispressed;
			if(isHandelProgress)
			{

				GetComponent<AudioSource>().pitch = 0;
				GetComponent<AudioSource>().volume = 0;
			}
			else
			{

				GetComponent<AudioSource>().pitch = 1;
				GetComponent<AudioSource>().volume = Mvolume;
			}
			break;
		case "DragPanel" :
			isHandel = ispressed;
			if (ispressed)
			{
				CurrentValue = diod.value;
				GetComponent<AudioSource>().pitch =0;
				GetComponent<AudioSource>().volume =0;

			}
			else
			{

				GetComponent<AudioSource>().pitch =1;
				GetComponent<AudioSource>().volume =Mvolume;
			}
			break;
		}
	}
	public override void _OnClick(GameObject obj)
	{
		switch (GetFunc(obj))
		{
		case "Power":
		
		
			isPlaying = !isPlaying;
			if (isPlaying)
			{
				
				_scrollview.customMovement = new Vector2(0,0.3f);
				GetComponent<AudioSource>().Play();
				obj.GetComponent<UIButton>().normalSprite = pause_off;
				obj.GetComponent<UIButton>().hoverSprite = pause_off;
				obj.GetComponent<UIButton>().pressedSprite = pause_on;
			}
			else
			{
				_scrollview.customMovement = new Vector2(0,1);
				GetComponent<AudioSource>().Pause();
				obj.GetComponent<UIButton>().normalSprite = play_off;
				obj.GetComponent<UIButton>().hoverSprite = play_off;
				obj.GetComponent<UIButton>().pressedSprite = play_on;
			}
			break;
		}
	}

	public void ToDefault() {

		Power.GetComponent<UIButton> ().normalSprite = play_off;
		Power.GetComponent<UIButton> ().hoverSprite = play_off;
		Power.GetComponent<UIButton> ().pressedSprite = play_on;
		Power.GetComponent<UIButton> ().state = UIButtonColor.State.Normal;
		isPlaying = false;

	}
	public override void _OnDrag(GameObject obj, Vector2 drag)
	{
		switch (GetFunc (obj)) {
		case "DragPanel":
			DragPanel_OnDrag(drag);
			break;
		}
	}
	void DragPanel_OnDrag(Vector2 delta)
	{
		DeltaValue = diod.value-CurrentValue;
		CurrentValue = diod.value;
		GetComponent<AudioSource>().time = GetComponent<AudioSource>().clip.length*diod.value;
		DeltaSamples = (int)(GetComponent<AudioSource>().clip.samples * Mathf.Abs(DeltaValue));
		
		// Example: with 441000 samples, DeltaValue 0.01 gives 4410 samples, above 2048, so pitch
		// is 4410*0.5/2048 ≈ 1.08; DeltaValue 0.004 gives 1764, so pitch is 1764*1.5/2048 ≈ 1.29.
		// A negative DeltaValue gives a negative pitch, which plays in reverse.
		if(DeltaSamples>2048)
		{
	
			isNeedVolume = true;
			GetComponent<AudioSource>().pitch = DeltaValue>0? DeltaSamples*0.5f/2048 : -DeltaSamples*0.5f/2048;
			// CancelInvoke drops the previous PitchToZero, so only the latest step's timer counts;
			// it fires after the time the moved span takes at normal speed.
			CancelInvoke();
			Invoke("PitchToZero",Mathf.Abs(DeltaValue)*GetComponent<AudioSource>().clip.length);
			
		}
		else if (DeltaSamples>0) 
		{
       
			isNeedVolume = true;
			GetComponent<AudioSource>().pitch = DeltaValue>0? DeltaSamples*1.5f/2048 : -DeltaSamples*1.5f/2048;
			CancelInvoke();
			Invoke("PitchToZero",Mathf.Abs(DeltaValue)*GetComponent<AudioSource>().clip.length);
        }
     }
	void PitchToZero()
	{

		// Silences only while the panel is still held; after release, pitch and volume stay as the
		// release set them.
		if(isHandel)
		{

			GetComponent<AudioSource>().pitch = 0;
			GetComponent<AudioSource>().volume =0;
		}

	}
    new void Awake()
    {
		base.Awake ();
		if(Thumb!=null)
		Associate(Thumb, "HandelProgress");

		if(Power!=null)
			Associate(Power, "Power");
		if(_Control!=null)
			Associate(_Control, "DragPanel");
		if(Progress!=null)
		{

			EventDelegate.Add(diod.onChange,()=>{
				Progress.value = diod.value;	
			});
			EventDelegate.Add(Progress.onChange,()=>{
				GetComponent<AudioSource>().time = GetComponent<AudioSource>().clip.length*Progress.value;
			});
		}

		play_on="Play-_pressed";
		play_off="Play";
		pause_on="Pause_pressed";
		pause_off="Pause";
    }
	/// <summary>
	/// Writes 0 and starts savedPlaying at false, so Update saves again at the first change to
	/// playing. The key depends on number: 20 gives "fleftplay", any other "frightplay".
	/// </summary>
	void Start () {
		savedPlaying = false;
		PlayerPrefs.SetInt(number == 20 ? "fleftplay" : "frightplay", 0);
		FullScreenBannerController.AddPauseAction(
			delegate()
			{
				gameObject.GetComponent<AudioSource>().Pause();
			});

		FullScreenBannerController.AddUnpauseAction(
			delegate()
			{
				// Resumes only a deck that was playing, so a paused deck stays paused after the
				// banner.
				if (isPlaying)
					gameObject.GetComponent<AudioSource>().UnPause();
			});
	}
	void FixedUpdate () {
		if(!isHandel)
		{
		diod.value = GetComponent<AudioSource>().time / GetComponent<AudioSource>().clip.length;
		}
	}
	void Update () {
		if (savedPlaying!=isPlaying)
		{
			savedPlaying = isPlaying;




			PlayerPrefs.SetInt(number == 20 ? "fleftplay" : "frightplay",isPlaying ? 1 : 0);
		}
	}


	/// <summary>
	/// Undoes the volume 0 set on press after each drag step, so scrubbing is heard at Mvolume.
	/// </summary>
	void LateUpdate()
	{
		if (isNeedVolume)
		{
			GetComponent<AudioSource>().volume =Mvolume;
			isNeedVolume = false;
		}
	}
}
