using UnityEngine;

/// <summary>
/// Loads a singleton from a prefab at the top of Resources.
/// </summary>
public static class SingletonUtility
{
    public static T LoadSingleton<T>(string prefabName) where T : Component
    {
        return SingletonUtilities.GetInstance<T>(string.Empty, prefabName);
    }
}
