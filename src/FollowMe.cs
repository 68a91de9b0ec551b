using UnityEngine;

/// <summary>
/// Keeps the camera on the airplane it follows: each frame, after the airplane moved, the camera
/// controller places the camera for its current view, and the camera's shake moves it on. The
/// target's hits start that shake.
/// </summary>
public class FollowMe : MonoBehaviour
{
    [SerializeField]
    private InGameCameraController cameraController;

    private AirplaneController target;

    public AirplaneController Target
    {
        get { return this.target; }
        set
        {
            if (this.target != null)
            {
                this.target.NeedCameraShake -= this.TargetNeedsCameraShake;
            }
            this.target = value;
            if (this.target != null)
            {
                this.target.NeedCameraShake += this.TargetNeedsCameraShake;
            }
        }
    }

    public void LateUpdate()
    {
        if (this.Target == null || !this.Target.Started || this.cameraController.CameraParent == null)
        {
            return;
        }

        this.cameraController.UpdateCamera(this.Target);
        this.cameraController.CameraShake.UpdateShake();
    }

    private void TargetNeedsCameraShake(float intensity, float decayDampingFactor)
    {
        this.cameraController.CameraShake.StartBehaviour(intensity, decayDampingFactor);
    }
}
