// Stand-in for the NGUI asset, which can't be had here: the widgets and calls that the scripts of src/
// use, with no drawing. A drag delivered to a UIDragScrollView moves its scroll view, and the scroll
// view's scroll bar moves with it.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();
    /// <summary>
    /// Null when the atlas has no sprite of that name.
    /// </summary>
    public string GetSprite(string name)
    {
        return spriteNames.Contains(name) ? name : null;
    }
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public int sortingOrder;
    public float width;
}

public class EventDelegate
{
    public delegate void Callback();
    private Callback callback;

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate { callback = callback });
    }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
            d.callback();
    }
}

/// <summary>
/// value stays in 0..1, and onChange runs when it changes.
/// </summary>
public class UIProgressBar : UIWidget
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float current;

    public float value
    {
        get { return current; }
        set
        {
            float clamped = System.Math.Clamp(value, 0f, 1f);
            if (clamped == current)
                return;
            current = clamped;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }
    public State state;
}

public class UIButton : UIButtonColor
{
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
}

/// <summary>
/// The content's position is the scroll bar's value: a drag moves it by the drag's delta scaled by
/// customMovement, over contentHeight pixels from one end to the other.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public Vector2 customMovement = new Vector2(1, 0);
    public UIProgressBar verticalScrollBar;
    public float contentHeight = 1000;

    public void ResetPosition()
    {
        if (verticalScrollBar != null)
            verticalScrollBar.value = 0;
    }
    public void UpdatePosition()
    {
    }
    public void Drag(Vector2 delta)
    {
        if (verticalScrollBar != null)
            verticalScrollBar.value += (delta.x * customMovement.x + delta.y * customMovement.y) / contentHeight;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null)
            scrollView.Drag(delta);
    }
}

/// <summary>
/// Lays its children out in a column, cellHeight apart.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 40;

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = new Vector3(0, -i * cellHeight, 0);
    }
}
