using UnityEngine;

/// <summary>
/// Main panel with no handlers of its own; it only gets Core's setup.
/// </summary>
public class CoreMain : Core
{
	
    /// <summary>
    /// Hides Core.Awake, so it must call base.Awake or buttons are never bound.
    /// </summary>
    private  void Awake()
    {
        base.Awake();
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
