/// <summary>
/// One recorded value of a recordable attribute, at its time in the recording.
/// </summary>
public class RecordingStep
{
    public float time;
    public object recordable;
}
