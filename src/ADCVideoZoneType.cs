/// <summary>
/// No values are listed, so only the default 0 exists.
/// </summary>
public enum ADCVideoZoneType
{
}
