using UnityEngine;

/// <summary>
/// A button and its index in a Core's buttons.
/// </summary>
public class ListGO
{
    public int index;
    public GameObject obj;
    public ListGO(int _index, GameObject _obj)
    {
        index = _index;
        obj = _obj;
    }
}
