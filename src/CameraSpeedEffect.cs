using UnityEngine;

/// <summary>
/// The camera rig's speed effect; the camera controller only holds it.
/// </summary>
public class CameraSpeedEffect : MonoBehaviour
{
}
