/// <summary>
/// The causes a failed mission can have; configs pair a cause with a title and hint.
/// </summary>
public enum MissionFailedCauseSet
{
    None,
    ErrorCause4,
    ErrorCause6,
    ErrorCause7,
    ErrorCause10
}
