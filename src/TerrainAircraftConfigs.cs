using System;

/// <summary>
/// How an airplane handles on the ground of one terrain.
/// </summary>
[Serializable]
public class TerrainAircraftConfigs
{
    public TerrainTypeSet terrainSet;
    public float rudderRangeFactor = 1f;
    public float maxBrakesFactor = 1f;
    public float maxReverseFactor = 1f;
}
