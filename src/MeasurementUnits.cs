/// <summary>
/// Declares no named members, so only its default value zero exists.
/// </summary>
public enum MeasurementUnits
{
}
