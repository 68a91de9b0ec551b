using UnityEngine;

/// <summary>
/// Keeps the camera on the airplane it follows: each frame, after the airplane moved, the camera
/// controller places the camera for its current view.
/// </summary>
public class FollowMe : MonoBehaviour
{
    [SerializeField]
    private InGameCameraController cameraController;

    public AirplaneController Target { get; set; }

    public void LateUpdate()
    {
        if (this.Target == null || !this.Target.Started || this.cameraController.CameraParent == null)
        {
            return;
        }

        this.cameraController.UpdateCamera(this.Target);
    }
}
