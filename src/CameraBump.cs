using UnityEngine;

/// <summary>
/// The camera rig's bump effect; the camera controller only holds it.
/// </summary>
public class CameraBump : MonoBehaviour
{
}
