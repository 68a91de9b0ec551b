/// <summary>
/// Numbered 0 to 5 in order; Results2 sits before Step1.
/// </summary>
public enum AnalyticsMinorTutorialEventSet
{
    StartFlight,
    Results2,
    Step1,
    Step2,
    Step3,
    Step4
}
