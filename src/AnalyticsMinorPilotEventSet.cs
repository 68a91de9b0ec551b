/// <summary>
/// Only one value, numbered 0; later additions should go after it.
/// </summary>
public enum AnalyticsMinorPilotEventSet
{
    ExamPopUpPassed
}
