using UnityEngine;

/// <summary>
/// Pad bank: each preset has five samples, one backing track and five titles.
/// </summary>
public class CorePads : Core {
	public GameObject[] Pads;
	public GameObject Player;
	public int CurretnPreset;
    public string[] titles;
 
	public override void _OnPress(GameObject obj, bool ispressed)
	{
		switch(GetFunc(obj))
		{
		case "pad":
			// NGUI sends OnPress on release too; the sample plays only on the press.
			if (ispressed)
			obj.GetComponent<AudioSource>().PlayOneShot(obj.GetComponent<AudioSource>().clip);
			break;
		}
	}
	private void LoadPreset()
	{

		// Loads samples 1 to 5; titles holds five lines per preset, so preset 3 uses titles 10 to
		// 14.
		for (int i =1; i<6; i++)
        {
			Pads[i-1].GetComponent<AudioSource>().clip = (Resources.Load("snd/"+CurretnPreset+"/"+i,typeof(AudioClip)) as AudioClip);
            Pads[i-1].transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<UILabel>().text = titles[((CurretnPreset-1) * 5)+(i-1)];
        }
		Player.GetComponent<AudioSource>().Stop();
		Player.GetComponent<AudioSource>().clip = (Resources.Load("snd/tracks/"+CurretnPreset,typeof(AudioClip)) as AudioClip);
        Player.GetComponent<AudioSource>().time = 0;
		LocalReDraw();
		transform.FindChild("nomer").GetComponent<UILabel>().text = CurretnPreset.ToString();
		// Panel 11 saves under the left key and any other number under the right key.
		PlayerPrefs.SetInt(number == 11 ? "fleftpreset" : "frightpreset", CurretnPreset);
	}

	private void ChangePreset()
	{
        // Presets run from 1 to 18; after 18 the count wraps back to 1.
        if (CurretnPreset + 1 == 19)
		CurretnPreset = 1;
        else
        CurretnPreset++;
	}
	void LocalReDraw()
	{
		if(Player.GetComponent<WaveRenderer>()!=null)
		{
			Player.GetComponent<WaveRenderer>().InitMain();
            Player.GetComponent<WaveRenderer>().InitForProgress();
		}
		else if(Player.GetComponent<WaveRenderer3>()!=null)
        {
			Player.GetComponent<WaveRenderer3>().InitMain();
            Player.GetComponent<WaveRenderer3>().InitForProgress();
        }
	}
	public void OnClick()
	{
		ChangePreset();
        LoadPreset();
	}

    /// <summary>
    /// Runs after base.Awake, so the pad bindings overwrite any function set in the Inspector.
    /// </summary>
    new void Awake()
    {
		base.Awake ();
		//подариваем каждому  пэду название его кнопки
		foreach(GameObject a in Pads)
			Associate(a, "pad");
    }
    // Use this for initialization
    void Start () {
        var titlesAsset = Resources.Load("titles") as TextAsset;
        Debug.Log(titlesAsset);
        // CRLF is made one \n first, so a file saved with CRLF endings gives no empty entries.
        titles = titlesAsset.text.Replace("\r\n", "\n").Split("\r\n".ToCharArray());
        LoadPreset();
        PlayerPrefs.SetInt(number == 11 ? "fleftpreset" : "frightpreset", CurretnPreset);
	}
    // Update is called once per frame
    void Update () {
	}
}
