using UnityEngine;

/// <summary>
/// A panel that slides in from one side of the screen; Hide takes it away.
/// </summary>
public class SlidePanel : MonoBehaviour
{
    public enum Sides { Left, Right, Top, Bottom }
    public Sides Side;

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
