/*
 * Routes UI input from the shared Core_button events to per-panel handlers, keyed by each panel's
 * number. Each button carries a Core_button whose funcs dictionary maps a core number to a
 * function name, so one button can mean different things to different panels; Associate fills that
 * dictionary and GetFunc reads it back. Every Core subscribes to the static Core_button events and
 * to WasSend, and each handler checks whether its own number is in the event's froms list, or
 * equals the message target, before calling an overridable virtual. Scroll view repositioning is
 * deferred: RepositionScrollView subscribes to a static event that the next LateUpdate fires once,
 * and the handler then unsubscribes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Core : MonoBehaviour
{
    /// <summary>
    /// Pairs an NGUI scroll view with an optional grid; equality compares both references, so
    /// Remove_ScrollView can find a stored entry with a newly built wrapper.
    /// </summary>
    private class _UIScrollView
    {
        private GameObject _ScrollView;
        private GameObject _Grid;
        public _UIScrollView(GameObject _scrollview, GameObject _grid)
        {
            _ScrollView = _scrollview;
            _Grid = _grid;
        }
        public _UIScrollView(GameObject _scrollview)
        {
            _ScrollView = _scrollview;    
        }

        /// <summary>
        /// The grid is repositioned before the scroll view resets, so the reset measures the grid's
        /// new layout; the one-argument constructor leaves _Grid null, which skips that step.
        /// </summary>
        public void Update()
        {
            if(_Grid!=null && _Grid.GetComponent<UIGrid>()!=null)
                _Grid.GetComponent<UIGrid>().Reposition();
            _ScrollView.GetComponent<UIScrollView>().ResetPosition();
            _ScrollView.GetComponent<UIScrollView>().UpdatePosition();
        }

        public override bool Equals(object obj)
        {
            _UIScrollView other = obj as _UIScrollView;
            return other != null && other._ScrollView == _ScrollView && other._Grid == _Grid;
        }

        /// <summary>
        /// Hashes only the scroll view; objects that are Equal share it, so equal wrappers always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _ScrollView != null ? _ScrollView.GetHashCode() : 0;
        }
    }
    /// <summary>
    /// Identifies this panel: it is the key in every button's funcs dictionary and is matched
    /// against event froms lists and message targets.
    /// </summary>
    public int number;
    /// <summary>
    /// buttons and functions are matched by index in _init; a button with no name at its index gets
    /// an empty one.
    /// </summary>
    public List<GameObject> buttons;
    public List<string> functions;
    private List<_UIScrollView> ScrollView = new List<_UIScrollView>();
    public delegate void delegate_exchange(string func, int from, int to);
    public delegate void delegate_default(GameObject obj, IList<int> froms);
    public delegate void delegate_onpress(GameObject obj, bool ispressed, IList<int> froms);
    public delegate void delegate_drag(GameObject obj, Vector2 delta, IList<int> froms);
    public delegate void delegate_void();
    public static event delegate_exchange WasSend;
    /// <summary>
    /// Static, so one subscription list is shared by all Core instances; LateUpdate fires it.
    /// </summary>
    private static event delegate_void WasUpdateScroll;

    public Core(List< GameObject> _buttons, List<string> _functions)
    {
        _init(_buttons, _functions);
    }
    public Core(){}

    /// <summary>
    /// Example: three buttons and two names give buttons 0 and 1 their names and button 2
    /// string.Empty. Ends with enable, so calling _init again adds a second set of handlers unless
    /// disable runs first.
    /// </summary>
    public void _init(List<GameObject> _buttons, List<string> _functions)
    {
        buttons = _buttons;
        for (int a = 0; a < buttons.Count; a++)
        {
            if (a < _functions.Count)
                Associate(buttons[a], _functions[a]);
            else
                Associate(buttons[a], string.Empty);
        }
        enable();
    }

    /// <summary>
    /// Writes or overwrites the entry for this core's number only, leaving other cores' entries on
    /// the same button. A button without Core_button gets one added, and the repeated call then
    /// takes the first branch.
    /// </summary>
    public void Associate(GameObject obj, string func)
    {
        if (obj.GetComponent<Core_button>() != null)
        {
            if (!obj.GetComponent<Core_button>().funcs.ContainsKey(number))
                obj.GetComponent<Core_button>().funcs.Add(number, func);
            else
                obj.GetComponent<Core_button>().funcs[number] = func;
        }
        else
        {
            Debug.Log("Add Core_button macros to " + obj.name);
            obj.AddComponent<Core_button>();
            Associate(obj, func);
        }
    }
    public void DeAssociate(GameObject obj)
    {
        if (obj.GetComponent<Core_button>().funcs!=null&&obj.GetComponent<Core_button>().funcs.ContainsKey(number))
            obj.GetComponent<Core_button>().funcs.Remove(number);
    }
    /// <summary>
    /// Removes in constant time by moving the last button into the gap, so order changes: [A,B,C]
    /// with index 0 becomes [C,B]. The button's funcs entry is left as it is.
    /// </summary>
    public void DelButton(int index)
    {
        if (index < buttons.Count)
        {
            buttons[index] = buttons[buttons.Count - 1];
            buttons.RemoveAt(buttons.Count - 1);
        }


    }
    public void DelButton(GameObject obj)
    {
        buttons.Remove(obj);
    }
    /// <summary>
    /// Returns string.Empty for a button not associated with this core, so the switch statements in
    /// subclasses match no case.
    /// </summary>
    public string GetFunc(GameObject obj)
    {
        if (obj.GetComponent<Core_button>().funcs.ContainsKey(number))
            return obj.GetComponent<Core_button>().funcs[number];
        else
        {
            Debug.Log("This Button isnt Assosiated");
            return string.Empty;
        }
    }
    /// <summary>
    /// Only changes an existing entry; unlike Associate it never creates one.
    /// </summary>
    public void SetFunc(GameObject obj, string func)
    {
        if (obj.GetComponent<Core_button>().funcs.ContainsKey(number))
            obj.GetComponent<Core_button>().funcs[number] = func;
        else
            Debug.Log("This Button isnt Assosiated");
    }
    /// <summary>
    /// Points the escape key's message at this core; the overload addresses another core by number.
    /// </summary>
    public void SetEscapeMessege(string messege)
    {
        ForKeyEscape.CurrentMessege = messege;
        ForKeyEscape.toCore = number;
    }
    public void SetEscapeMessege(string messege, int fromCore)
    {
        ForKeyEscape.CurrentMessege = messege;
        ForKeyEscape.toCore = fromCore;
    }
    /// <summary>
    /// Each result holds the button's index in buttons together with the object; buttons with no
    /// entry for this core are skipped.
    /// </summary>
    public List<ListGO> GetObjByFunc(string func)
    {
        List<ListGO> p = new List<ListGO>();
        for (int a = 0; a < buttons.Count; a++)
        {
            if (buttons[a].GetComponent<Core_button>().funcs.ContainsKey(number))
                if (buttons[a].GetComponent<Core_button>().funcs[number] == func)
                    p.Add(new ListGO(a,buttons[a]));
        }
        return p;
    }
    /// <summary>
    /// Every core receives the call through WasSend, and only the one whose number equals to acts
    /// on it.
    /// </summary>
    public void _SendMessege(string func, int from, int to)
    {
        WasSend(func, from, to);
    }

    
    /// <summary>
    /// Each subscription here is undone by the matching line in disable; keep both lists in step,
    /// or a disabled panel keeps receiving events.
    /// </summary>
    public void enable()
    {
        Core_button.WasStar += _Start_event;
        Core_button.WasClick +=_OnClick_event;
        Core_button.WasDoubleClick +=_OnDoubleClick_event;
        Core_button.WasPress +=_OnPress_event;
        Core_button.WasDrag +=_OnDrag_event;
        Core_button.WasDragOver +=_OnDragOver_event;
        Core_button.WasDragOut +=_OnDragOut_event;
        Core_button.WasFixedUpdate +=_OnFixedUpdate_event;
        Core_button.WasHover +=_OnHover_event;
        WasSend +=_ReciveMessage_event;
       
    }
    public void disable()
    {
        Core_button.WasStar -= _Start_event;
        Core_button.WasClick -= _OnClick_event;
        Core_button.WasDoubleClick -= _OnDoubleClick_event;
        Core_button.WasPress -= _OnPress_event;
        Core_button.WasDrag -= _OnDrag_event;
        Core_button.WasDragOver -= _OnDragOver_event;
        Core_button.WasDragOut -= _OnDragOut_event;
        Core_button.WasFixedUpdate -= _OnFixedUpdate_event;
        Core_button.WasHover -= _OnHover_event;
        WasSend -= _ReciveMessage_event;
    }
    public void OnDisable()
    {
        disable();
    }
    /// <summary>
    /// Subscribes again when the panel is activated again; Awake has already subscribed on the first
    /// activation, so those handlers are removed first.
    /// </summary>
    public void OnEnable()
    {
        disable();
        enable();
    }

    private void _ReciveMessage_event(string func, int from, int to)
    {
        if (to == number)
            _ReciveMessage(func, from);
    }
    /// <summary>
    /// froms names the cores the event is for; if this core's number appears twice, the virtual
    /// runs twice.
    /// </summary>
    private void _Start_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _Start(obj);
        }
    }
    private void _OnClick_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnClick(obj);
        }
    }
    private void _OnDoubleClick_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnDoubleClick(obj);
        }
    }
	private void _OnPress_event(GameObject obj, bool ispressed, IList<int> froms) {
		for (int a = froms.Count-1; a >= 0; a--) {
			if (froms [a] == number)
				_OnPress (obj, ispressed);
		}
	}
	private void _OnHover_event(GameObject obj, bool isOver, IList<int> froms) {
		for (int a = froms.Count-1; a >= 0; a--) {
			if (froms [a] == number)
				_OnHover (obj, isOver);
		}
	}
    private void _OnDrag_event(GameObject obj, Vector2 delta, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnDrag(obj, delta);
        }
    }
    private void _OnDragOver_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnDragOver(obj);
        }
    }
    private void _OnDragOut_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnDragOut(obj);
        }
    }
    private void _OnFixedUpdate_event(GameObject obj, IList<int> froms)
    {
        for (int a = froms.Count - 1; a >= 0; a--)
        {
            if (froms[a] == number)
                _OnFixedUpdate(obj);
        }
    }
    
    /// <summary>
    /// Runs from LateUpdate and then unsubscribes itself, so each RepositionScrollView call gives
    /// one update of all registered views.
    /// </summary>
    private void _NeedScrollViewUpdate()
    {
        foreach (_UIScrollView a in ScrollView)
            a.Update();
        unsubscribe_UpdateScroll();
    }
    private void subscribe_UpdateScroll()
    {
        WasUpdateScroll += _NeedScrollViewUpdate;
    }
    private void unsubscribe_UpdateScroll()
    {
        WasUpdateScroll -= _NeedScrollViewUpdate;
    }
    public void Add_ScrollView(GameObject _scrollview, GameObject _grid)
    {
        ScrollView.Add(new _UIScrollView(_scrollview, _grid));
    }
    public void Add_ScrollView(GameObject _scrollview)
    {
        ScrollView.Add(new _UIScrollView(_scrollview));
    }
    /// <summary>
    /// IndexOf uses the Equals override, so the same scroll view and grid objects match the stored
    /// wrapper; the finally log runs whether or not the lookup finds it.
    /// </summary>
    public void Remove_ScrollView(GameObject _scrollview, GameObject _grid)
    {
        try
        {
            ScrollView.Remove(ScrollView[ScrollView.IndexOf(new _UIScrollView(_scrollview, _grid))]);
        }
        finally
        {
            Debug.Log("Very nice, my nomber = " + number);
        }
    }
    /// <summary>
    /// Only subscribes; the work happens in the next LateUpdate of any Core. Calling it twice
    /// before then runs the update twice in that frame.
    /// </summary>
    public void RepositionScrollView()
    {
        subscribe_UpdateScroll();
    }

    #region Virtual Methods

    /// <summary>
    /// Overridden by panels; the defaults do nothing, so a subclass handles only the events it
    /// needs.
    /// </summary>
    public virtual void _ReciveMessage(string func, int froms)
    { }
    public virtual void _Start(GameObject obj)
    { }
    public virtual void _OnClick(GameObject obj)
    { }
    public virtual void _OnDoubleClick(GameObject obj)
    { }
    public virtual void _OnPress(GameObject obj, bool ispressed)
    { }
    public virtual void _OnHover(GameObject obj, bool isOver) {}
    public virtual void _OnDrag(GameObject obj, Vector2 delta)
    { }
    public virtual void _OnDragOver(GameObject obj)
    { }
    public virtual void _OnDragOut(GameObject obj)
    { }
    public virtual void _OnFixedUpdate(GameObject obj)
    { }
    #endregion
    #region unity
    /// <summary>
    /// Uses the inspector-set buttons and functions; the subclasses here hide Awake with new and
    /// call base.Awake first, so these are associated before they add their own buttons.
    /// </summary>
    public void Awake()
    {
        _init(buttons, functions);
    }
    /// <summary>
    /// Because the event is static, the first Core's LateUpdate each frame fires it, and the
    /// handlers unsubscribe before any other Core checks it.
    /// </summary>
    void LateUpdate()
    {
        //если подписан на метод обновления скроллбаров
        if (WasUpdateScroll != null)
            WasUpdateScroll();
    }
    #endregion
}
