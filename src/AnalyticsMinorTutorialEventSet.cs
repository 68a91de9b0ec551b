public enum AnalyticsMinorTutorialEventSet
{
    StartFlight,
    Results2
}
