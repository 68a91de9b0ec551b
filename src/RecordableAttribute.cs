using UnityEngine;

/// <summary>
/// A value of the flight that a recording keeps: each call records a step of its value, and
/// playback gives the value between two steps.
/// </summary>
public abstract class RecordableAttribute : MonoBehaviour
{
    public virtual RecordingStep RecordData(float elapsedTime)
    {
        RecordingStep step = new RecordingStep();
        step.time = elapsedTime;
        step.recordable = GetData();
        return step;
    }

    public virtual void ResetData()
    {
    }

    public virtual void SetData()
    {
    }

    public abstract object GetData();

    protected virtual object InterpolatePlaybackData(float elapsedTime, RecordingStep step, RecordingStep nextStep)
    {
        return step.recordable;
    }
}
