using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What breaks during a mission: HUD indicators, gear, flaps, and an engine torque when its ranges
/// are not zero.
/// </summary>
[Serializable]
public class DamageConfigs
{
    public bool AltitudeIndicator;
    public bool WindIndicator;
    public bool PitchDisplay;
    public bool RollDisplay;
    public bool Gear;
    public bool Flaps;
    public float EngineTorqueAngleRangeMin;
    public float EngineTorqueAngleRangeMax;
    public float EngineTorqueCooldownRangeMin;
    public float EngineTorqueCooldownRangeMax;

    /// <summary>
    /// The status key of one of this damage's failures, picked at random; the generic key when
    /// nothing fails.
    /// </summary>
    public string GetRandomDamageKey()
    {
        List<string> keys = new List<string>();
        if (!Mathf.Approximately(EngineTorqueAngleRangeMax, 0f))
        {
            keys.Add(GameConstants.MainConstants.StatusEngineKey);
        }
        if (Gear)
        {
            keys.Add(GameConstants.MainConstants.StatusGearKey);
        }
        if (Flaps)
        {
            keys.Add(GameConstants.MainConstants.StatusFlapsKey);
        }
        if (keys.Count == 0)
        {
            return GameConstants.MainConstants.StatusGenericKey;
        }
        return keys[UnityEngine.Random.Range(0, keys.Count)];
    }
}
