using UnityEngine;

/// <summary>
/// Hands the flight's input to the airplane each fixed step: the axis and neutral pitch the
/// movement command sets, or, while the pause menu's autopilot is on, an axis of its own that
/// holds the airplane on the glidepath.
/// </summary>
public class InputController : GameplayComponent
{
    [SerializeField]
    private float autopilotLookAhead = 200f;
    [SerializeField]
    private float autopilotHeightFactor = 0.02f;
    [SerializeField]
    private float autopilotTurnFactor = 2f;

    public Vector3 InputAxis { get; set; }

    public float NeutralPitchAngle { get; set; }

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        this.NeutralPitchAngle = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle", GameConstants.MainConstants.NeutralPitchAngleValue);
        this.InputAxis = GetAxis(0.5f, 0f);
        this.Controller.AirplaneController.AutopilotActive = false;
        this.Controller.InGameUIController.AutopilotToggle.ButtonToggled += AutopilotToggled;
    }

    public override void OnGameplayEnded()
    {
        base.OnGameplayEnded();

        this.Controller.InGameUIController.AutopilotToggle.ButtonToggled -= AutopilotToggled;
    }

    public void FixedUpdate()
    {
        if (!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
        {
            return;
        }

        AirplaneController airplane = this.Controller.AirplaneController;
        airplane.AccelerationActual = airplane.AutopilotActive ? GetAutopilotAxis(airplane) : this.InputAxis;
        airplane.NeutralPitchAngle = this.NeutralPitchAngle;
    }

    private void AutopilotToggled(bool on)
    {
        this.Controller.AirplaneController.AutopilotActive = on;
    }

    /// <summary>
    /// Aims at a point of the glidepath ahead: turns towards it, and lifts or lowers the nose from
    /// the path's own slope by the height it is off.
    /// </summary>
    private Vector3 GetAutopilotAxis(AirplaneController airplane)
    {
        Vector3 position = airplane.CameraParentInternal.position;
        Vector3 ideal = this.Controller.GlidepathController.GetIdealPosition(airplane, this.Controller.AirstripController);
        Vector3 target = ideal + airplane.transform.forward * this.autopilotLookAhead;
        Vector3 local = airplane.transform.InverseTransformDirection(target - position);

        float elevator = 0.5f + Mathf.Clamp((ideal.y - position.y) * this.autopilotHeightFactor, -0.25f, 0.25f);
        float ailerons = Mathf.Clamp(local.x / Mathf.Max(local.z, 1f) * this.autopilotTurnFactor, -1f, 1f);
        return GetAxis(elevator, ailerons);
    }

    /// <summary>
    /// The device tilt that gives an elevator value (0 to 1, 0.5 level) against the neutral pitch
    /// angle, with the sideways tilt given.
    /// </summary>
    private Vector3 GetAxis(float elevator, float sideways)
    {
        float angle = (this.NeutralPitchAngle - (elevator * 2f - 1f) * 90f) * Mathf.Deg2Rad;
        return new Vector3(sideways, -Mathf.Sin(angle), Mathf.Cos(angle));
    }
}
