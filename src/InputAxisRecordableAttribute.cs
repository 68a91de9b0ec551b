/*
 * Records an input controller's axis vector and replays it. On playback it blends linearly between
 * a step and the next step it is given, and keeps each component within -1 to 1.
 */
using UnityEngine;

public class InputAxisRecordableAttribute : RecordableAttribute
{
    [SerializeField]
    private InputController inputController;

    public override object GetData()
    {
        return inputController.InputAxis;
    }

    protected override object InterpolatePlaybackData(float elapsedTime, RecordingStep step, RecordingStep nextStep)
    {
        // Equal step times would make stepDuration zero, so the earlier value is returned instead
        // of dividing by it.
        if (Mathf.Approximately(step.time, nextStep.time))
        {
            return step.recordable;
        }
        else
        {
            float elapsedTimeInCurrentStep = elapsedTime - step.time;
            float stepDuration = nextStep.time - step.time;
            // For example, steps at 2 s and 4 s with 3 s elapsed give 0.5, so an x going from 0 to
            // 1 blends to 0.5. Clamp01 holds times outside the step at the nearer end.
            float relativeTimeInStep = Mathf.Clamp01(elapsedTimeInCurrentStep / stepDuration);

            Vector3 currentAxis = (Vector3)step.recordable;
            Vector3 nextAxis = (Vector3)nextStep.recordable;

            float interpolatedX = Mathf.Lerp(currentAxis.x, nextAxis.x, relativeTimeInStep);
            float interpolatedY = Mathf.Lerp(currentAxis.y, nextAxis.y, relativeTimeInStep);
            float interpolatedZ = Mathf.Lerp(currentAxis.z, nextAxis.z, relativeTimeInStep);

            return new Vector3(Mathf.Clamp(interpolatedX, -1, 1), Mathf.Clamp(interpolatedY, -1, 1),
                               Mathf.Clamp(interpolatedZ, -1, 1));
        }
    }
}
