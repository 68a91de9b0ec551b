using System;

/// <summary>
/// One mission: where it departs, its licence, difficulty, weather and damage, and its status on
/// the board. The pack's data holds templates; the board and the flight use copies.
/// </summary>
[Serializable]
public class MissionConfigs
{
    public string DepartureCityName;
    /// <summary>The runway the mission lands on, matched against a board slot's runways.</summary>
    public string Runway;
    /// <summary>The player experience from which the mission is offered.</summary>
    public int MinExperience;
    public MissionPackSet MissionPackSet;
    public LicenseSet LicenseSet;
    public DifficultyLevelSet DifficultyLevelSet;
    public bool IsLicenseMission;
    public bool IsExtraMission;
    public WeatherConfiguration Weather;
    public DamageConfigs Damage;
    /// <summary>+1 or -1: the side the engine torque pulls to when the engine fails.</summary>
    public float EngineTorqueDirection = 1f;
    /// <summary>Shares of the glidepath after which the HUD failures begin.</summary>
    public float AltitudeFailureDistance;
    public float WindFailureDistance;
    public float EngineFailureDistance;
    /// <summary>Seconds from the pitch and roll displays appearing to their failures.</summary>
    public float PitchFailureDelay;
    public float RollFailureDelay;
    /// <summary>The airplane texture chosen for the mission; -1 until one is chosen.</summary>
    public int RandomTextureIndex = -1;

    [NonSerialized]
    public MissionStatusSet Status;
    [NonSerialized]
    public bool IsRankUp;

    /// <summary>A copy for play, so a template is never changed by a flight.</summary>
    public MissionConfigs Copy()
    {
        MissionConfigs copy = (MissionConfigs)MemberwiseClone();
        copy.Status = MissionStatusSet.None;
        copy.IsRankUp = false;
        return copy;
    }
}
