using UnityEngine;

/// <summary>
/// A failed engine: while enabled, its torque turns the flying airplane's heading to one side, by
/// TorqueAngle degrees a second, TorqueDirection (+1 or -1) giving the side.
/// </summary>
public class EngineFailure : MonoBehaviour
{
    public AirplaneController AirplaneController { get; set; }

    public float TorqueAngle { get; set; }

    public float TorqueDirection { get; set; }

    public void FixedUpdate()
    {
        AirplaneController airplane = this.AirplaneController;
        if (airplane == null || !airplane.Started || airplane.IsPaused || airplane.IsGrounded || airplane.AircraftBody.isKinematic)
        {
            return;
        }

        airplane.LastRotationLocalY += this.TorqueDirection * this.TorqueAngle * Time.fixedDeltaTime;
    }
}
