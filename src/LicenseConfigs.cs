using System;

/// <summary>
/// A licence: its icons, letter and the total score that activates it.
/// </summary>
[Serializable]
public class LicenseConfigs
{
    public LicenseSet licenseSet;
    public string licenseIconName;
    public string iconAircraftUnlockedName;
    public string letterKey;
    public int poitsToUnlock;
}
