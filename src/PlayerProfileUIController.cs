using UnityEngine;

/// <summary>
/// The player's profile; it names the player's rank.
/// </summary>
public class PlayerProfileUIController : MonoBehaviour
{
    public string GetLocalizationKeyFromDriverClass(DriverClassSet driverClass)
    {
        return "DriverClass" + driverClass;
    }
}
