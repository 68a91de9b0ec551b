/*
 * Keeps editor-wired widgets plus a small state of its own: queues of alerts and messages, a list
 * of live orders, and flags for which landing buttons are shown, enabled or held. Display methods
 * write values straight into labels, sprites and transforms, and the failure methods mark a
 * widget, blanking its reading where it has one. Alerts and messages wait until
 * ActivateOnScreenAlert or ActivateOnScreenMessage is called, and each call shows at most one
 * entry, so callers have to keep calling them to drain the queues. Button handlers check the
 * enabled flags and then raise the matching event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flight's HUD: speed, height, pitch, roll, wind and throttle displays, the flaps, gear,
/// brakes and reverse buttons, alerts, messages and orders, the instrument failures, the damage
/// bar and cracked glass, the pause menu and the camera view. Its buttons tell their listeners
/// through its events; the in-game UI coordinator decides what they do.
/// </summary>
public class InGameUIController : MonoBehaviour
{
    #region Editor

    [SerializeField] private UILabel speedLabel;
    [SerializeField] private UILabel heightLabel;
    [SerializeField] private UILabel pitchLabel;
    [SerializeField] private UILabel rollLabel;
    [SerializeField] private UILabel windLabel;
    [SerializeField] private Transform windArrow;
    [SerializeField] private UILabel throttleLabel;
    [SerializeField] private UISlider throttleSlider;
    /// <summary>
    /// Slider value from 0 to 1 that ResetUI pushes through OnThrottleSliderChanged, so listeners
    /// hear the start throttle as well.
    /// </summary>
    [SerializeField] private float initialThrottle = 0.5f;
    [SerializeField] private Transform sight;
    /// <summary>
    /// Scales the airplane-local acceleration into the sight's offset: with 0.5, a sideways
    /// acceleration of 4 moves the sight by -2 on x.
    /// </summary>
    [SerializeField] private float sightFactor = 0.5f;
    [SerializeField] private GameObject pitchNRollRoot;

    [SerializeField] private GameObject flapsButton;
    [SerializeField] private GameObject gearButton;
    [SerializeField] private GameObject brakesButton;
    [SerializeField] private GameObject reverseButton;
    [SerializeField] private UISprite brakesSprite;
    [SerializeField] private UISprite reverseSprite;
    [SerializeField] private TweenPosition flapsTween;
    [SerializeField] private TweenPosition gearTween;
    [SerializeField] private TweenAlpha flapsBlink;
    [SerializeField] private TweenAlpha gearBlink;
    [SerializeField] private UIFlashReminder flapsFlash;
    [SerializeField] private UIFlashReminder gearFlash;
    [SerializeField] private UIFlashReminder brakesFlash;
    [SerializeField] private UIFlashReminder reverseFlash;

    [SerializeField] private FailureUIController altitudeFailure;
    [SerializeField] private FailureUIController windFailure;
    [SerializeField] private FailureUIController pitchFailure;
    [SerializeField] private FailureUIController rollFailure;
    [SerializeField] private FailureUIController engineFailure;
    [SerializeField] private FailureUIController gearFailure;
    [SerializeField] private FailureUIController flapsFailure;
    [SerializeField] private FailureUIController pathFailure;

    [SerializeField] private UILabel alertLabel;
    [SerializeField] private UILabel messageLabel;
    [SerializeField] private UILabel orderLabel;
    /// <summary>
    /// Seconds an alert stays before ShowNext may replace or hide it; messageDuration does the same
    /// for messages.
    /// </summary>
    [SerializeField] private float alertDuration = 3f;
    [SerializeField] private float messageDuration = 2f;
    /// <summary>
    /// Searched by message value in GetConfigs, where the first match wins; a message without an
    /// entry uses its enum name as the localization key, priority 0 and no sound.
    /// </summary>
    [SerializeField] private List<InGameMessageConfigs> messageConfigs = new List<InGameMessageConfigs>();

    [SerializeField] private UISprite damage;
    [SerializeField] private UISprite damageBackground;
    [SerializeField] private UILabel damagePercentageLabel;
    [SerializeField] private List<GameObject> glassDamages = new List<GameObject>();
    [SerializeField] private List<int> glassDamagesPercentageActivation = new List<int>();
    [SerializeField] private List<string> glassSpritesNames = new List<string>();

    [SerializeField] private GameObject pauseRoot;
    [SerializeField] private ButtonToggle autopilotToggle;
    [SerializeField] private GameObject inputCalibrationRoot;
    [SerializeField] private GameObject cockpitRoot;
    [SerializeField] private UISprite cockpitSprite;
    [SerializeField] private TweenAlpha fadingTweener;
    [SerializeField] private InGameCameraController cameraController;

    #endregion

    #region State

    /// <summary>
    /// Alerts and messages are first-in, first-out queues that ShowNext consumes; orders are the
    /// set of active orders and never expire by time.
    /// </summary>
    private readonly List<InGameMessageSet> alerts = new List<InGameMessageSet>();
    private readonly List<InGameMessageSet> messages = new List<InGameMessageSet>();
    private readonly List<InGameMessageSet> orders = new List<InGameMessageSet>();
    /// <summary>
    /// Time.time until which the current alert must stay; it is only compared while the alert label
    /// is active.
    /// </summary>
    private float alertShownUntil;
    private float messageShownUntil;

    /// <summary>
    /// The button's own enabled flag, apart from its GameObject being active; a press is forwarded
    /// only when both hold.
    /// </summary>
    private bool isFlapsButtonEnabled;
    private bool isGearButtonEnabled;
    private bool brakesNReverseEnabled;
    private bool isBrakesButtonPressed;
    private bool isReverseButtonPressed;
    /// <summary>
    /// Each Toggle call flips these; ResetUI sets them to true just before toggling, so both
    /// sprites start at half alpha.
    /// </summary>
    private bool brakesSpriteOn;
    private bool reverseSpriteOn;
    private bool rollNPitchEnabled;

    #endregion

    #region Events

    /// <summary>
    /// Raised through EventUtilities.NotifyAction, with this controller as the first argument.
    /// </summary>
    public event Action<InGameUIController, float> ThrottleSliderDidUpdate;
    public event Action<InGameUIController> FlapsButtonDidToggle;
    public event Action<InGameUIController> GearButtonDidToggle;
    public event Action<InGameUIController, bool> BrakesButtonDidPress;
    public event Action<InGameUIController, bool> ReverseThrottleButtonDidPress;
    public event Action<InGameUIController> PauseButtonDidToggle;
    public event Action<InGameUIController, InGameViewSet> CameraButtonDidPress;
    public event Action<InGameUIController> RetryButtonDidPress;
    public event Action<InGameUIController> ExitButtonDidPress;
    public event Action<InGameUIController> CalibrationButtonDidPress;

    #endregion

    #region Properties

    public UISlider ThrottleSlider
    {
        get { return this.throttleSlider; }
    }

    public UIFlashReminder FlapsFlash
    {
        get { return this.flapsFlash; }
    }

    public UIFlashReminder GearFlash
    {
        get { return this.gearFlash; }
    }

    public UIFlashReminder BrakesFlash
    {
        get { return this.brakesFlash; }
    }

    public UIFlashReminder ReverseFlash
    {
        get { return this.reverseFlash; }
    }

    public UISprite Damage
    {
        get { return this.damage; }
    }

    public UISprite DamageBackground
    {
        get { return this.damageBackground; }
    }

    public UILabel DamagePercentageLabel
    {
        get { return this.damagePercentageLabel; }
    }

    public List<GameObject> GlassDamages
    {
        get { return this.glassDamages; }
    }

    public List<int> GlassDamagesPercentageActivation
    {
        get { return this.glassDamagesPercentageActivation; }
    }

    public List<string> GlassSpritesNames
    {
        get { return this.glassSpritesNames; }
    }

    public ButtonToggle AutopilotToggle
    {
        get { return this.autopilotToggle; }
    }

    public GameObject InputCalibrationRoot
    {
        get { return this.inputCalibrationRoot; }
    }

    public InGameViewSet CurrentInGameView { get; private set; }

    public bool RollNPitchEnabled
    {
        get { return this.rollNPitchEnabled; }
    }

    /// <summary>
    /// False when the button is hidden, when ToggleFlapsButton disabled it, or after
    /// BlinkingFlapsSprite cleared the flag.
    /// </summary>
    public bool IsFlapsButtonEnabled
    {
        get { return this.flapsButton.activeSelf && this.isFlapsButtonEnabled; }
    }

    /// <summary>
    /// Computes the same value as BrakesPressedEnabled.
    /// </summary>
    public bool IsBreaksButtonEnabled
    {
        get { return this.brakesButton.activeSelf && this.brakesNReverseEnabled; }
    }

    public bool BrakesPressedEnabled
    {
        get { return this.brakesButton.activeSelf && this.brakesNReverseEnabled; }
    }

    /// <summary>
    /// Only the button being active counts; brakesNReverseEnabled does not enter here.
    /// </summary>
    public bool ReversePressedEnabled
    {
        get { return this.reverseButton.activeSelf; }
    }

    /// <summary>
    /// The last state OnBrakesButtonPressed stored; ResetUI clears it.
    /// </summary>
    public bool IsBrakesButtonPressed
    {
        get { return this.isBrakesButtonPressed; }
    }

    public bool IsReverseButtonPressed
    {
        get { return this.isReverseButtonPressed; }
    }

    #endregion

    #region Setup

    /// <summary>
    /// The HUD of a flight's start: no alerts, messages or orders, the landing buttons hidden,
    /// pitch and roll shown, no cracks, the pause menu closed and the throttle at its start.
    /// </summary>
    public void ResetUI()
    {
        // Queues are emptied along with hiding the labels, so the next ActivateOnScreen call finds
        // nothing to show.
        this.alerts.Clear();
        this.messages.Clear();
        this.orders.Clear();
        this.alertLabel.gameObject.SetActive(false);
        this.messageLabel.gameObject.SetActive(false);
        this.orderLabel.gameObject.SetActive(false);

        // Landing buttons start hidden and disabled; brakes and reverse share one call.
        ToggleFlapsButton(false, false);
        ToggleGearButton(false, false);
        ToggleBrakesNReverseUI(false, false);
        this.isBrakesButtonPressed = false;
        this.isReverseButtonPressed = false;
        // Set to true so the two toggles below flip them to false, leaving both sprites at 0.5
        // alpha.
        this.brakesSpriteOn = true;
        this.reverseSpriteOn = true;
        ToggleBrakesSprite();
        ToggleReverseSprite();
        this.flapsFlash.StopBehaviour();
        this.gearFlash.StopBehaviour();
        this.brakesFlash.StopBehaviour();
        this.reverseFlash.StopBehaviour();
        TogglePitchNRollGUI(true, true);

        foreach (GameObject glass in this.glassDamages)
        {
            glass.SetActive(false);
        }

        EnablePauseUI(false);
        // Every flight starts with the autopilot toggle off.
        this.autopilotToggle.IsOn = false;

        // The slider is enabled first because OnThrottleSliderChanged ignores values while it is
        // disabled, as after DisableThrottleSlider.
        this.throttleSlider.enabled = true;
        OnThrottleSliderChanged(this.initialThrottle);
    }

    public void PlayFadingTweener()
    {
        // Rewinding before playing lets the fade run again even when an earlier fade already
        // finished.
        this.fadingTweener.ResetToBeginning();
        this.fadingTweener.PlayForward();
    }

    public void EnablePauseUI(bool paused)
    {
        this.pauseRoot.SetActive(paused);
    }

    /// <summary>
    /// Full is the cockpit view from the internal camera; the others look at the airplane from
    /// outside, with its model shown.
    /// </summary>
    public void SwitchCameraUI(AirplaneController airplane, InGameViewSet view, AirstripController airstrip)
    {
        // Stored so OnCameraButtonClicked can work out the view after this one.
        this.CurrentInGameView = view;
        bool internalCamera = view == InGameViewSet.Full;
        this.cockpitRoot.SetActive(internalCamera);

        // Parent and look-at target both come from the internal or external set of the airplane's
        // camera points.
        this.cameraController.CameraParent = internalCamera ? airplane.CameraParentInternal : airplane.CameraParentExternal;
        this.cameraController.CameraTargetLookAt = internalCamera ? airplane.CameraLookAtInternal : airplane.CameraLookAtExternal;
        this.cameraController.CameraFollowMe.Target = airplane;
        this.cameraController.IsInternalCamera = internalCamera;
        // The airplane's model is hidden in the cockpit view and shown in the others.
        airplane.EnableModelView(!internalCamera);
        // Called after every camera field is set, so the update uses the new parent, target and
        // mode.
        this.cameraController.UpdateCameraImmediatly(airplane);
    }

    #endregion

    #region Displays

    public void UpdateSpeedLabel(int speed)
    {
        this.speedLabel.text = speed + " km/h";
    }

    public void UpdateHeightLabel(int height)
    {
        this.heightLabel.text = height + " m";
    }

    public void UpdatePitchDisplay(AirplaneController airplane)
    {
        this.pitchLabel.text = airplane.PitchValue + "°";
    }

    public void UpdateRollDisplay(AirplaneController airplane)
    {
        this.rollLabel.text = airplane.RollValue + "°";
    }

    /// <summary>The wind's speed in km/h, and its arrow turned to where it blows against the heading.</summary>
    public void UpdateWindIndicator(WeatherController weather, AirplaneController airplane)
    {
        // The intensity is converted as metres per second: 10 m/s times 3.6 gives 36 km/h.
        this.windLabel.text = Mathf.RoundToInt(weather.WindActualIntensity * 3.6f) + " km/h";
        Vector3 direction = weather.WindDirection;
        // Atan2(x, z) gives the wind's heading in degrees: 0 along +z, 90 along +x.
        float windHeading = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        // The arrow's z rotation is the airplane's yaw minus the wind heading; yaw 90 with wind
        // heading 30 turns it 60 degrees.
        this.windArrow.localEulerAngles = new Vector3(0f, 0f, airplane.transform.eulerAngles.y - windHeading);
    }

    public void UpdateThrottleUI(int throttlePercentage)
    {
        this.throttleLabel.text = throttlePercentage + "%";
    }

    /// <summary>The sight lags against the airplane's acceleration, as the pilot's eye would.</summary>
    public void UpdateSight(AirplaneController airplane, Vector3 accelerationPerSecond)
    {
        // Moving the acceleration into airplane space makes the offset follow the airplane's own
        // axes; the sign flip moves the sight against it, and z, along the nose, is dropped.
        Vector3 local = airplane.transform.InverseTransformDirection(accelerationPerSecond);
        this.sight.localPosition = new Vector3(-local.x, -local.y, 0f) * this.sightFactor;
    }

    /// <summary>The cockpit is as bright as the sun shines on the airplane's top.</summary>
    public void UpdateCockpitLight(Transform aircraftCenter, Transform directionalLight)
    {
        // Without a light the cockpit keeps its last color.
        if (directionalLight == null)
        {
            return;
        }

        // The dot of the airplane's up with the direction toward the light, clamped to 0..1, maps
        // to a brightness of 0.5..1: light straight above gives 1, light at or below the wing
        // plane gives 0.5.
        float brightness = 0.5f + 0.5f * Mathf.Clamp01(Vector3.Dot(aircraftCenter.up, -directionalLight.forward));
        this.cockpitSprite.color = new Color(brightness, brightness, brightness, 1f);
    }

    public void UpdateDamageBar(int damagePercentage)
    {
        // 0 gives white, 100 red and 50 halfway; Color.Lerp clamps values past 100 to red.
        this.damage.color = Color.Lerp(Color.white, Color.red, damagePercentage / 100f);
    }

    public void DisableThrottleSlider(AirplaneController airplane)
    {
        // A disabled slider also makes OnThrottleSliderChanged drop further values until ResetUI
        // enables it again.
        this.throttleSlider.enabled = false;
    }

    public void TogglePitchNRollGUI(bool visible, bool enabled)
    {
        // Visibility and the enabled flag are set apart; RollNPitchEnabled reports only the flag.
        this.pitchNRollRoot.SetActive(visible);
        this.rollNPitchEnabled = enabled;
    }

    #endregion

    #region Failures

    public void ActivateAltitudeFailureHUD()
    {
        this.altitudeFailure.Activate();
        this.heightLabel.text = "---";
    }

    public void ActivateWindFailureHUD()
    {
        this.windFailure.Activate();
        this.windLabel.text = "---";
    }

    public void ActivatePitchFailureHUD()
    {
        this.pitchFailure.Activate();
        this.pitchLabel.text = "---";
    }

    public void ActivateRollFailureHUD()
    {
        this.rollFailure.Activate();
        this.rollLabel.text = "---";
    }

    /// <summary>
    /// Engine, gear, flaps and path failures only mark their widget, as they have no reading to
    /// blank.
    /// </summary>
    public void ActivateEngineFailureHUD()
    {
        this.engineFailure.Activate();
    }

    public void ActivateGearFailureHUD()
    {
        this.gearFailure.Activate();
    }

    public void ActivateFlapsFailureHUD()
    {
        this.flapsFailure.Activate();
    }

    public void ActivatePathFailureHUD()
    {
        this.pathFailure.Activate();
    }

    #endregion

    #region Alerts, Messages and Orders

    /// <summary>
    /// An alert already waiting is not queued twice, but one already shown has left the queue and
    /// can be queued again; ShowMessage works the same way.
    /// </summary>
    public void ShowAlert(InGameMessageSet alert)
    {
        if (!this.alerts.Contains(alert))
        {
            this.alerts.Add(alert);
        }
    }

    public void ShowMessage(InGameMessageSet message)
    {
        if (!this.messages.Contains(message))
        {
            this.messages.Add(message);
        }
    }

    /// <summary>Each alert shows for alertDuration seconds, one after another.</summary>
    public void ActivateOnScreenAlert()
    {
        // The end time is passed by reference so ShowNext can set it when it shows the next alert.
        ShowNext(this.alertLabel, this.alerts, ref this.alertShownUntil, this.alertDuration);
    }

    public void ActivateOnScreenMessage()
    {
        ShowNext(this.messageLabel, this.messages, ref this.messageShownUntil, this.messageDuration);
    }

    /// <summary>
    /// An order stays until despawned, its sample spoken on the source; of several, the one of
    /// highest priority shows.
    /// </summary>
    public void ShowOrder(AudioSource audioSource, InGameMessageSet order)
    {
        // Removing first keeps each order once and moves a repeated one to the end, where it wins
        // ties in UpdateOrderLabel.
        this.orders.Remove(order);
        this.orders.Add(order);
        InGameMessageConfigs configs = GetConfigs(order);
        // An order without configs plays no sound but still shows.
        if (configs != null)
        {
            AudioController.MainController.PlayAudioSample(configs.AudioSample, audioSource);
        }
        UpdateOrderLabel();
    }

    public void DespawnSpecificOrder(InGameMessageSet order)
    {
        this.orders.Remove(order);
        UpdateOrderLabel();
    }

    private void ShowNext(UILabel label, List<InGameMessageSet> queue, ref float shownUntil, float duration)
    {
        // While the current entry is on screen and its time has not run out, nothing changes;
        // extra calls do not extend it.
        if (label.gameObject.activeSelf && Time.time < shownUntil)
        {
            return;
        }
        // Once the time has run out and nothing waits, the label hides.
        if (queue.Count == 0)
        {
            label.gameObject.SetActive(false);
            return;
        }

        // The oldest entry shows and leaves the queue, and its duration counts from now.
        label.text = GetText(queue[0]);
        label.gameObject.SetActive(true);
        queue.RemoveAt(0);
        shownUntil = Time.time + duration;
    }

    private void UpdateOrderLabel()
    {
        // Null while no order is active, which hides the label below.
        InGameMessageSet? shown = null;
        int shownPriority = int.MinValue;
        foreach (InGameMessageSet order in this.orders)
        {
            InGameMessageConfigs configs = GetConfigs(order);
            int priority = configs != null ? configs.Priority : 0;
            // Using >= lets a later order win ties: with priorities 2 and 2 the one added last
            // shows; with 3 then 1, the first.
            if (priority >= shownPriority)
            {
                shown = order;
                shownPriority = priority;
            }
        }

        this.orderLabel.gameObject.SetActive(shown.HasValue);
        if (shown.HasValue)
        {
            this.orderLabel.text = GetText(shown.Value);
        }
    }

    private InGameMessageConfigs GetConfigs(InGameMessageSet message)
    {
        // List.Find returns the first matching entry, or null when none matches.
        return this.messageConfigs.Find(configs => configs.Message == message);
    }

    private string GetText(InGameMessageSet message)
    {
        InGameMessageConfigs configs = GetConfigs(message);
        // Without configs the enum name itself is the localization key.
        return LocalizationUtilities.GetLocalizedString(configs != null ? configs.Key : message.ToString());
    }

    #endregion

    #region Landing Buttons

    public void ToggleFlapsButton(bool visible, bool enabled)
    {
        this.flapsButton.SetActive(visible);
        this.isFlapsButtonEnabled = enabled;
    }

    public void ToggleGearButton(bool visible, bool enabled)
    {
        this.gearButton.SetActive(visible);
        this.isGearButtonEnabled = enabled;
    }

    /// <summary>The button slides in when shown, and back when hidden.</summary>
    public void ToggleFlapsTweenPosition(bool shown)
    {
        // Rewinding puts the button at the tween's start; only a show plays it forward again.
        this.flapsTween.ResetToBeginning();
        if (shown)
        {
            this.flapsTween.PlayForward();
        }
    }

    public void ToggleGearTweenPosition(bool shown)
    {
        this.gearTween.ResetToBeginning();
        if (shown)
        {
            this.gearTween.PlayForward();
        }
    }

    /// <summary>A pressed button blinks once and takes no further press.</summary>
    public void BlinkingFlapsSprite()
    {
        // Clearing the flag makes IsFlapsButtonEnabled false, so OnFlapsOutButtonClicked ignores
        // presses until ToggleFlapsButton enables it again.
        this.isFlapsButtonEnabled = false;
        this.flapsBlink.ResetToBeginning();
        this.flapsBlink.PlayForward();
    }

    public void BlinkingGearSprite()
    {
        this.isGearButtonEnabled = false;
        this.gearBlink.ResetToBeginning();
        this.gearBlink.PlayForward();
    }

    /// <summary>Brakes and reverse show together; the brakes work only when enabled.</summary>
    public void ToggleBrakesNReverseUI(bool visible, bool enabled)
    {
        // One visibility covers both buttons, while the enabled flag feeds only the brakes'
        // properties.
        this.brakesButton.SetActive(visible);
        this.reverseButton.SetActive(visible);
        this.brakesNReverseEnabled = enabled;
    }

    public void ToggleBrakesSprite()
    {
        // Each call flips the state: on gives full alpha, off half.
        this.brakesSpriteOn = !this.brakesSpriteOn;
        this.brakesSprite.alpha = this.brakesSpriteOn ? 1f : 0.5f;
    }

    public void ToggleReverseSprite()
    {
        this.reverseSpriteOn = !this.reverseSpriteOn;
        this.reverseSprite.alpha = this.reverseSpriteOn ? 1f : 0.5f;
    }

    #endregion

    #region Buttons

    public void OnThrottleSliderChanged(float value)
    {
        // While disabled, the value is dropped and no listener is told.
        if (!this.throttleSlider.enabled)
        {
            return;
        }

        // Clamped to 0..1 before listeners hear it, so 1.3 becomes 1.
        this.throttleSlider.value = Mathf.Clamp01(value);
        EventUtilities.NotifyAction(this.ThrottleSliderDidUpdate, this, this.throttleSlider.value);
    }

    public void OnFlapsOutButtonClicked(GameObject sender)
    {
        if (this.IsFlapsButtonEnabled)
        {
            EventUtilities.NotifyAction(this.FlapsButtonDidToggle, this);
        }
    }

    public void OnGearDownButtonClicked(GameObject sender)
    {
        // The same check IsFlapsButtonEnabled makes, applied to the gear.
        if (this.gearButton.activeSelf && this.isGearButtonEnabled)
        {
            EventUtilities.NotifyAction(this.GearButtonDidToggle, this);
        }
    }

    public void OnBrakesButtonPressed(bool isPressed)
    {
        // The held state is stored before listeners are told, so a listener reading
        // IsBrakesButtonPressed already sees the new value.
        this.isBrakesButtonPressed = isPressed;
        EventUtilities.NotifyAction(this.BrakesButtonDidPress, this, isPressed);
    }

    public void OnReverseButtonPressed(bool isPressed)
    {
        this.isReverseButtonPressed = isPressed;
        EventUtilities.NotifyAction(this.ReverseThrottleButtonDidPress, this, isPressed);
    }

    public void OnPauseButtonClicked()
    {
        EventUtilities.NotifyAction(this.PauseButtonDidToggle, this);
    }

    /// <summary>Asks for the next view, after the last the first again.</summary>
    public void OnCameraButtonClicked()
    {
        // With Full as 0 and External as 1, from External (1 + 1) % 2 gives 0, back to Full.
        int viewCount = Enum.GetValues(typeof(InGameViewSet)).Length;
        InGameViewSet nextView = (InGameViewSet)(((int)this.CurrentInGameView + 1) % viewCount);
        // The view is only requested here; CurrentInGameView changes when SwitchCameraUI runs.
        EventUtilities.NotifyAction(this.CameraButtonDidPress, this, nextView);
    }

    public void OnRetryButtonClicked()
    {
        EventUtilities.NotifyAction(this.RetryButtonDidPress, this);
    }

    public void OnExitButtonClicked()
    {
        EventUtilities.NotifyAction(this.ExitButtonDidPress, this);
    }

    public void OnCalibrationButtonClicked()
    {
        EventUtilities.NotifyAction(this.CalibrationButtonDidPress, this);
    }

    #endregion
}
