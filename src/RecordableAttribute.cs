using System.Reflection;
using UnityEngine;

/// <summary>
/// An attribute of the flight that a recording keeps: by default the property or field named
/// attributeName on component, read and written by reflection. Each record gives a step of its
/// value; playback gives the value between two steps as PlaybackData, which SetData applies.
/// </summary>
public abstract class RecordableAttribute : MonoBehaviour
{
    [SerializeField]
    protected Component component;

    [SerializeField]
    protected string attributeName;

    /// <summary>The value the playback gave for the current time.</summary>
    protected object PlaybackData { get; private set; }

    public virtual RecordingStep RecordData(float elapsedTime)
    {
        RecordingStep step = new RecordingStep();
        step.time = elapsedTime;
        step.recordable = GetData();
        return step;
    }

    public virtual void ResetData()
    {
        this.PlaybackData = null;
    }

    public virtual void SetData()
    {
        PropertyInfo property = this.component.GetType().GetProperty(this.attributeName);
        if (property != null)
        {
            property.SetValue(this.component, this.PlaybackData);
        }
        else
        {
            this.component.GetType().GetField(this.attributeName).SetValue(this.component, this.PlaybackData);
        }
    }

    public virtual object GetData()
    {
        PropertyInfo property = this.component.GetType().GetProperty(this.attributeName);
        return property != null ? property.GetValue(this.component) : this.component.GetType().GetField(this.attributeName).GetValue(this.component);
    }

    /// <summary>Applies the value between the step and the next at the time given.</summary>
    public void PlaybackStep(float elapsedTime, RecordingStep step, RecordingStep nextStep)
    {
        this.PlaybackData = InterpolatePlaybackData(elapsedTime, step, nextStep);
        SetData();
    }

    protected virtual object InterpolatePlaybackData(float elapsedTime, RecordingStep step, RecordingStep nextStep)
    {
        return step.recordable;
    }
}
