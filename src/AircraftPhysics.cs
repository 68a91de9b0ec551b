using UnityEngine;

/// <summary>
/// The flight model behind the AirplaneController, fed each fixed step with its throttle, flaps,
/// gear and brakes outputs. The speed runs car-style: the throttle (or, on the ground, the
/// reverse) gives an acceleration in km/h per second, less the drag of the gear, brakes and
/// ground. The engine's gravity pulls the path down; lift, from speed and flaps against the
/// airplane's mass, holds it up and turns it back to where the nose points. On the ground the
/// runway holds it up: it rolls level along its heading.
/// </summary>
[RequireComponent(typeof(AirplaneController))]
public class AircraftPhysics : MonoBehaviour
{
    [SerializeField]
    private float alignmentRate = 2f;
    [SerializeField]
    private float flapsLiftFactor = 0.2f;
    [SerializeField]
    private float gearDrag = 3f;
    [SerializeField]
    private float groundFriction = 6f;
    [SerializeField]
    private float speedOffsetMinLimit = 10f;
    [SerializeField]
    private float speedOffsetMaxLimit = 40f;

    [HideInInspector]
    public float inputThrottle_output;
    [HideInInspector]
    public float inputFlaps_output;
    [HideInInspector]
    public float inputGears_output;
    [HideInInspector]
    public float inputBrakes_output;

    public float AirplaneInitialMass { get; set; }

    private AirplaneController Airplane
    {
        get { return GetComponent<AirplaneController>(); }
    }

    public void UpdatePhysics()
    {
        AirplaneController airplane = this.Airplane;
        Rigidbody body = airplane.AircraftBody;
        float deltaTime = Time.fixedDeltaTime;

        if (airplane.IsGrounded)
        {
            // The runway holds it up, and it slows down to a stop, never rolling backwards.
            body.useGravity = false;
            float speedInKmH = body.velocity.magnitude * 3.6f;
            float increment = this.inputThrottle_output - this.inputBrakes_output - this.groundFriction;
            airplane.UpdateSpeedLikeACar(Mathf.Max(increment, -speedInKmH / deltaTime));

            Vector3 heading = Vector3.ProjectOnPlane(this.transform.forward, Vector3.up).normalized;
            body.velocity = heading * body.velocity.magnitude;
            return;
        }

        Vector3 velocity = body.velocity;
        float speed = velocity.magnitude;
        Vector3 direction = speed > 0f ? velocity / speed : this.transform.forward;
        direction = Vector3.Lerp(direction, this.transform.forward, this.alignmentRate * deltaTime).normalized;

        float speedFactor = airplane.SpeedInKmH / Mathf.Max(airplane.TakeOffSpeed, 1f);
        float massFactor = this.AirplaneInitialMass / Mathf.Max(body.mass, 0.001f);
        float lift = massFactor * speedFactor * speedFactor * (1f + this.inputFlaps_output * this.flapsLiftFactor);
        body.velocity = direction * speed - Physics.gravity * (Mathf.Min(lift, 1f) * deltaTime);

        airplane.UpdateSpeedLikeACar(this.inputThrottle_output - this.inputGears_output * this.gearDrag);
        airplane.UpdateMassBySpeed(airplane.SpeedInKmH - airplane.TakeOffSpeed, this.speedOffsetMinLimit, this.speedOffsetMaxLimit);
    }
}
