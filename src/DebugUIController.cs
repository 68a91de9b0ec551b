using UnityEngine;

/// <summary>
/// The gameplay's debug screen; the gameplay controller only holds it.
/// </summary>
public class DebugUIController : MonoBehaviour
{
}
