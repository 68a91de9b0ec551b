/// <summary>
/// The game's texts by localization key.
/// </summary>
public static class LocalizationUtilities
{
    public static string GetLocalizedString(string key)
    {
        return Localization.Get(key);
    }

    public static void LocalizeLabel(UILabel label, string key)
    {
        label.text = GetLocalizedString(key);
    }
}
