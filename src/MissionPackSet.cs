/// <summary>
/// The mission packs; statistics save them by name and parse them back.
/// </summary>
public enum MissionPackSet
{
    None,
    Afghanistan
}
