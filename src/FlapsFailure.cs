using UnityEngine;

/// <summary>
/// Broken flaps: enabled when the mission breaks them. Once they are put out (ApplyEffect) they
/// come out on one side only, and the flying airplane's heading turns by yawRate degrees a second.
/// </summary>
public class FlapsFailure : MonoBehaviour
{
    [SerializeField]
    private float yawRate = 2f;

    private bool effectApplied;

    public AirplaneController AirplaneController { get; set; }

    public void ApplyEffect()
    {
        this.effectApplied = true;
    }

    public void FixedUpdate()
    {
        AirplaneController airplane = this.AirplaneController;
        if (!this.effectApplied || airplane == null || !airplane.Started || airplane.IsPaused || airplane.IsGrounded || airplane.AircraftBody.isKinematic)
        {
            return;
        }

        airplane.LastRotationLocalY += this.yawRate * Time.fixedDeltaTime;
    }
}
