using System;
using UnityEngine;

/// <summary>
/// The tilt calibration screen: while it runs it shows the device's pitch; calibrating keeps that
/// pitch as the neutral one the airplane flies level at.
/// </summary>
public class InputCalibrationUIController : MonoBehaviour
{
    [SerializeField]
    private UILabel angleLabel;

    private bool isStarted;

    public event Action<InputCalibrationUIController> BackButtonPressed;
    public event Action<InputCalibrationUIController, float> InputCalibrationButtonDidClick;

    /// <summary>
    /// The device's pitch in degrees, 0 to 360, measured as the elevator axis measures it.
    /// </summary>
    public float CurrentPitchAngle
    {
        get
        {
            Vector3 acceleration = Input.acceleration;
            float angle = -Mathf.Atan2(acceleration.y, acceleration.z) * Mathf.Rad2Deg;
            return angle < 0f ? angle + 360f : angle;
        }
    }

    public void StartBehaviour()
    {
        this.isStarted = true;
        Update();
    }

    public void StopBehaviour()
    {
        this.isStarted = false;
    }

    public void Update()
    {
        if (this.isStarted)
        {
            this.angleLabel.text = Mathf.RoundToInt(this.CurrentPitchAngle) + "°";
        }
    }

    public void OnCalibrateButtonClicked()
    {
        float angle = this.CurrentPitchAngle;
        PlayerPrefsUtilities.SetFloat("NeutralPitchAngle", angle);
        PlayerPrefsUtilities.SaveSnapshot();
        EventUtilities.NotifyAction(this.InputCalibrationButtonDidClick, this, angle);
    }

    public void OnBackButtonClicked()
    {
        EventUtilities.NotifyAction(this.BackButtonPressed, this);
    }
}
