using UnityEngine;

/// <summary>
/// A behaviour of the airplane's child objects; the airplane only holds it.
/// </summary>
public class ChildBehaviour : MonoBehaviour
{
}
