/// <summary>
/// Ground kinds, for which TerrainAircraftConfigs scales rudder, brakes and reverse.
/// </summary>
public enum TerrainTypeSet
{
    None,
    Asphalt,
    Dirt,
    Water
}
