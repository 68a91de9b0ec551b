using UnityEngine;

/// <summary>
/// The in-game tutorial; the gameplay controller only holds it.
/// </summary>
public class IngameTutorialController : MonoBehaviour
{
}
