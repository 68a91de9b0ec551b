/*
 * Registers built prefabs under Resources paths: a configs object, the saved-games helper and
 * seven controllers, each path being "Prefabs/" plus the type name, e.g. "Prefabs/GameplayLoader".
 */
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The prefabs the game loads from Resources, made as the project's assets would hold them.
    /// </summary>
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.Register("Prefabs/Configs/InGameConfigs", Prefab("InGameConfigs", typeof(PlayerPrefsConfigController)));
            Resources.Register(SavedGamesHelper.PrefabName, Prefab(SavedGamesHelper.PrefabName, typeof(SavedGamesHelper)));
            foreach (System.Type singleton in new[] { typeof(MissionPackStatisticsController), typeof(MissionBuildingController),
                typeof(PlayerStatisticsController), typeof(GameplayStatusController), typeof(AudioController), typeof(TimeRef), typeof(GameplayLoader) })
            {
                Resources.Register("Prefabs/" + singleton.Name, Prefab(singleton.Name, singleton));
            }
        }

        static GameObject Prefab(string name, params System.Type[] components)
        {
            GameObject prefab = null;
            EngineHost.Build(() =>
            {
                // The first type names the root component and the full list is added, so at least
                // one type is required. The return below relies on Build having run this callback
                // already.
                prefab = new SceneBuilder().Root(components[0], components).gameObject;
                prefab.name = name;
                EngineHost.MakeAsset(prefab);
            });
            return prefab;
        }
    }
}
