using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the flight's recordable attributes (the ones below it) each fixed step while the flight
/// runs, and plays them back in a replay: the results' replay button flies the flight again from
/// where it began, with its random seed and the recorded input in place of the player's.
/// </summary>
public class ReplayCoordinator : GameplayComponent
{
    private readonly Dictionary<RecordableAttribute, List<RecordingStep>> recording = new Dictionary<RecordableAttribute, List<RecordingStep>>();
    private readonly Dictionary<RecordableAttribute, int> playbackIndex = new Dictionary<RecordableAttribute, int>();

    private float elapsedTime;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private int seed;

    public bool IsReplaying { get; private set; }

    public override void OnGameplayStarted()
    {
        base.OnGameplayStarted();

        this.elapsedTime = 0f;
        if (!this.IsReplaying)
        {
            this.recording.Clear();
            this.seed = Random.Range(int.MinValue, int.MaxValue);
            this.startPosition = this.Controller.AirplaneController.transform.position;
            this.startRotation = this.Controller.AirplaneController.transform.rotation;
        }
        Random.InitState(this.seed);

        foreach (RecordableAttribute attribute in GetComponentsInChildren<RecordableAttribute>())
        {
            attribute.ResetData();
            this.playbackIndex[attribute] = 0;
            if (!this.IsReplaying)
            {
                this.recording[attribute] = new List<RecordingStep>();
            }
        }
        // The player's own input handlers rest while the recording flies.
        this.Controller.InputCoordinator.gameObject.SetActive(!this.IsReplaying);
    }

    public override void OnGameplayEnded()
    {
        base.OnGameplayEnded();

        this.IsReplaying = false;
        this.Controller.InputCoordinator.gameObject.SetActive(true);
    }

    /// <summary>A step keeps what the flight had as that fixed step began.</summary>
    public void FixedUpdate()
    {
        if (!IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
        {
            return;
        }

        if (!this.IsReplaying)
        {
            foreach (KeyValuePair<RecordableAttribute, List<RecordingStep>> entry in this.recording)
            {
                RecordingStep step = entry.Key.RecordData(this.elapsedTime);
                if (step != null)
                {
                    entry.Value.Add(step);
                }
            }
        }
        this.elapsedTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Each frame of a replay gives the attributes their values for the fixed step to come, the
    /// values between two recorded steps interpolated.
    /// </summary>
    public void Update()
    {
        if (!this.IsReplaying || !IsGameplayStarted || IsGameplayPaused || IsEndGamePhase)
        {
            return;
        }

        foreach (KeyValuePair<RecordableAttribute, List<RecordingStep>> entry in this.recording)
        {
            List<RecordingStep> steps = entry.Value;
            int index = this.playbackIndex[entry.Key];
            while (index + 1 < steps.Count && steps[index + 1].time <= this.elapsedTime)
            {
                index++;
            }
            this.playbackIndex[entry.Key] = index;
            if (steps.Count > 0)
            {
                entry.Key.PlaybackStep(this.elapsedTime, steps[index], steps[Mathf.Min(index + 1, steps.Count - 1)]);
            }
        }
    }

    /// <summary>
    /// The results' replay button: the flight starts again where the recorded one began, the
    /// airplane shown and with no input yet, as when the loader placed it.
    /// </summary>
    public void OnReplayButtonClicked(GameObject sender)
    {
        if (!IsEndGamePhase || this.recording.Count == 0)
        {
            return;
        }

        GameplayController controller = this.Controller;
        controller.StopGameplayBehaviour();
        controller.StopAllEndGameSamples();
        AirplaneController airplane = controller.AirplaneController;
        airplane.transform.position = this.startPosition;
        airplane.transform.rotation = this.startRotation;
        airplane.AccelerationActual = Vector3.zero;
        airplane.Aircraft.inputThrottle_output = 0f;
        airplane.Aircraft.inputFlaps_output = 0f;
        airplane.Aircraft.inputGears_output = 0f;
        airplane.Aircraft.inputBrakes_output = 0f;
        controller.InGameUIController.SwitchCameraUI(airplane, controller.InGameUIController.CurrentInGameView, controller.AirstripController);

        this.IsReplaying = true;
        controller.StartGameplayBehaviour();
    }
}
