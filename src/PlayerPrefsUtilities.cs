/*
 * Passes the game's preference reads and writes straight to Unity's PlayerPrefs, and the getters
 * give defaultValue when the key is absent.
 */
using UnityEngine;

/// <summary>
/// The game's access to PlayerPrefs; SaveSnapshot writes the stored values out.
/// </summary>
public static class PlayerPrefsUtilities
{
    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// The setters change PlayerPrefs in memory; this writes them to disk and then logs the save.
    /// </summary>
    public static void SaveSnapshot()
    {
        PlayerPrefs.Save();
        DebugLog.Log("PlayerPrefs snapshot saved");
    }
}
