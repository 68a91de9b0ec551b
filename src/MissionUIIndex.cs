using UnityEngine;

/// <summary>
/// The index of the board's mission a slot's play button stands for.
/// </summary>
public class MissionUIIndex : MonoBehaviour
{
    [SerializeField]
    private int index;

    public int Index
    {
        get { return index; }
        set { index = value; }
    }
}
