using UnityEngine;

/// <summary>
/// The game's log: Log writes only in debug builds, ForceLog always.
/// </summary>
public static class DebugLog
{
    public static void Log(string message)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(message);
        }
    }

    public static void ForceLog(string message)
    {
        Debug.Log(message);
    }
}
