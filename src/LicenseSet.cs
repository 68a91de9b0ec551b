/// <summary>
/// Licences that missions carry and that player statistics list as active or unlocked.
/// </summary>
public enum LicenseSet
{
    None,
    LicenseE
}
