using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes NGUI's input messages on its GameObject and raises them as static events with the panel
/// numbers that are keys of funcs, so that each Core handles only its own buttons.
/// </summary>
public class Core_button : MonoBehaviour
{
    /// <summary>
    /// The keys are panel numbers and the values are that panel's function name for this button.
    /// </summary>
    public Dictionary<int, string> funcs = new Dictionary<int, string>();
    public static event Core.delegate_default WasStar;
    public static event Core.delegate_default WasClick;
    public static event Core.delegate_default WasDoubleClick;
    public static event Core.delegate_default WasDragOver;
    public static event Core.delegate_default WasDragOut;
    public static event Core.delegate_default WasFixedUpdate;
    public static event Core.delegate_onpress WasPress;
    public static event Core.delegate_onpress WasHover;
    public static event Core.delegate_drag WasDrag;

    private IList<int> Froms()
    {
        // A copy of the keys. Handlers may Associate or DeAssociate during the event, and
        // enumerating the live KeyCollection after such a change throws.
        return new List<int>(funcs.Keys);
    }
    void Start()
    {
        // With no subscriber, nothing is raised. One list is shared by every handler of a single
        // raise.
        if (WasStar != null) WasStar(gameObject, Froms());
    }
    void OnClick()
    {
        if (WasClick != null) WasClick(gameObject, Froms());
    }
    void OnDoubleClick()
    {
        if (WasDoubleClick != null) WasDoubleClick(gameObject, Froms());
    }
    void OnPress(bool isPressed)
    {
        if (WasPress != null) WasPress(gameObject, isPressed, Froms());
    }
    void OnHover(bool isOver)
    {
        if (WasHover != null) WasHover(gameObject, isOver, Froms());
    }
    void OnDrag(Vector2 delta)
    {
        if (WasDrag != null) WasDrag(gameObject, delta, Froms());
    }
    void OnDragOver(GameObject dragged)
    {
        // The dragged object is not passed on.
        if (WasDragOver != null) WasDragOver(gameObject, Froms());
    }
    void OnDragOut(GameObject dragged)
    {
        if (WasDragOut != null) WasDragOut(gameObject, Froms());
    }
    void FixedUpdate()
    {
        // This is raised on every physics step for every button, even when funcs is empty.
        if (WasFixedUpdate != null) WasFixedUpdate(gameObject, Froms());
    }
}
