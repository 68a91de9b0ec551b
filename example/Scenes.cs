using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes the start can load. A scene NAME is built by a method NAMEScene(SceneBuilder) of
    /// this class (its roots and tuning table, in a file of its own); otherwise NAME is taken as
    /// the type of one root component.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the named scene, or a scene of the one root component of that type name; false
        /// when there is neither.
        /// </summary>
        public static bool Build(string name)
        {
            SceneBuilder scene = new SceneBuilder();
            SceneBuilder.Screens.Clear();
            MethodInfo method = typeof(Scenes).GetMethod(name + "Scene", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(null, new object[] { scene });
                return true;
            }
            Type type = typeof(SavedGamesHelper).Assembly.GetType(name);
            if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract) return false;
            scene.Root(type);
            return true;
        }
    }
}
