using UnityEngine;

/// <summary>
/// The parts of the file window that Core_Folders works with.
/// </summary>
public class tracer_obj : MonoBehaviour
{
    public GameObject ScrollView, Grid, close, Add;
}
