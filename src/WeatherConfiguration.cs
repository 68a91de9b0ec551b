using UnityEngine;

/// <summary>
/// Wind and turbulence parameters for one weather setup, kept with the simulation settings.
/// </summary>
[System.Serializable]
public class WeatherConfiguration
{
    public float windZoneBottom;
    public float windZoneTop;
    public float windMagnitude;
    public float turbulenceMagnitude;
    public float turbulenceDelay;
    public float turbulenceDuration;
    /// <summary>The name of the weather's icon set on the mission board.</summary>
    public string WeatherIconSetName;
}
