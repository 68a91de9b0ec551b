using UnityEngine;

/// <summary>
/// Creates a game-wide singleton from its prefab in Resources; the copy survives scene loads.
/// </summary>
public static class SingletonUtilities
{
    public static T GetInstance<T>(string resourcesPath, string prefabName) where T : Component
    {
        GameObject prefab = Resources.Load(resourcesPath + prefabName) as GameObject;
        GameObject instance = Object.Instantiate(prefab);
        instance.name = prefabName;
        Object.DontDestroyOnLoad(instance);
        return instance.GetComponent<T>();
    }
}
