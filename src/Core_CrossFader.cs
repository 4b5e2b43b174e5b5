/*
 * Sets both deck volumes from a crossfader slider on this object, the two channel sliders and the
 * master slider. Each slider change computes a gain per side in swop and multiplies it by swop's
 * base volume, the side's slider and master. The result goes to both the AudioSource and the
 * deck's CorePitch.Mvolume, so scrubbing restores the faded level. A double-click on the
 * associated Fader object recentres the slider.
 */
using UnityEngine;

public class Core_CrossFader : Core
{
    public GameObject PlayerLeft;
    public GameObject PlayerRight;
	public GameObject Fader;
	private UISlider vleft;
	private UISlider vright;
	private UISlider vmaster;
	public override void _OnDoubleClick(GameObject obj)
	{
		switch (GetFunc(obj))
		{
			case "fader":
            // Setting the value runs OnValueChange through the onChange binding, which returns
            // both gains to 1.
            GetComponent<UISlider>().value= 0.5f;
			break;
		}
	}
    public override void _OnPress(GameObject obj, bool ispressed)
    {
        switch (GetFunc(obj))
        {
        }
    }

	void OnValueChange()
	{	float volume;
		// At 0.5 both sides play at full gain; only one of the three branches runs for any value.
		if(GetComponent<UISlider>().value == 0.5)
		{
            swop.multiLeft = 1;
            swop.multiRight = 1;
            volume = swop.volumeLeft * swop.multiLeft * vleft.value * vmaster.value;
            PlayerLeft.GetComponent<AudioSource>().volume = volume;
            PlayerLeft.GetComponent<CorePitch>().Mvolume = volume;
            volume = swop.volumeRight * swop.multiRight * vright.value * vmaster.value;
            PlayerRight.GetComponent<AudioSource>().volume = volume;
            PlayerRight.GetComponent<CorePitch>().Mvolume = volume;
         
		}
		if (GetComponent<UISlider>().value < 0.5)
		{
            swop.multiLeft = 1;
            // The right side fades as the slider moves toward 0: log2(2v+1) gives 0 at v=0, about
            // 0.585 at v=0.25 and 1 at 0.5.
            swop.multiRight = Mathf.Log((GetComponent<UISlider>().value * 2) + 1, 2);
            volume = swop.volumeLeft * swop.multiLeft * vleft.value * vmaster.value;
            PlayerLeft.GetComponent<AudioSource>().volume = volume;
            PlayerLeft.GetComponent<CorePitch>().Mvolume = volume;
            volume = swop.volumeRight * swop.multiRight * vright.value * vmaster.value;
            PlayerRight.GetComponent<AudioSource>().volume = volume;
            PlayerRight.GetComponent<CorePitch>().Mvolume = volume;
            
		}
		if (GetComponent<UISlider>().value > 0.5)
		{
            // Mirrors the right fade: the expression equals log2(3-2v), which is 1 at v=0.5, about
            // 0.585 at 0.75 and 0 at 1.
            swop.multiLeft = Mathf.Log(((1 - GetComponent<UISlider>().value - 0.5f) + 1) * 2, 2);
            swop.multiRight = 1;
            volume = swop.volumeLeft * swop.multiLeft * vleft.value * vmaster.value;
            PlayerLeft.GetComponent<AudioSource>().volume = volume;
            PlayerLeft.GetComponent<CorePitch>().Mvolume = volume;
            volume = swop.volumeRight * swop.multiRight * vright.value * vmaster.value;
            PlayerRight.GetComponent<AudioSource>().volume = volume;
            PlayerRight.GetComponent<CorePitch>().Mvolume =volume;
		}
	}
    new void Awake()
    {
		base.Awake ();
		// The level sliders are found before onChange is bound, since it can fire before Start.
		// Looks the sliders up by scene object name, so renaming those objects breaks the fader.
		vleft = GameObject.Find("VolumeLeft").GetComponent<UISlider>();
		vright = GameObject.Find("VolumeRight").GetComponent<UISlider>();
		vmaster = GameObject.Find("MasterVolume").GetComponent<UISlider>();
		EventDelegate.Add(GetComponent<UISlider>().onChange,OnValueChange);
		if(Fader!=null)
		Associate(Fader, "fader");
    }
    // Use this for initialization
    void Start () {
    }

    void OnDoubleClick()
    {

    }
    

    // Update is called once per frame
    void Update () {
  
	}

}
