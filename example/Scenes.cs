using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes the start can load: each named scene's roots and tuning table, and for a scene of
    /// one root component, what sits beside it and its tuning.
    /// </summary>
    public static class Scenes
    {
        static readonly Dictionary<string, Action<SceneBuilder>> Named = new Dictionary<string, Action<SceneBuilder>>
        {
        };

        static readonly Dictionary<string, Action<SceneBuilder>> OneComponent = new Dictionary<string, Action<SceneBuilder>>
        {
            ["FailureUIController"] = scene =>
            {
                scene.Root<FailureUIController>(typeof(UISprite), typeof(TweenColor));
                scene.Tune(new Dictionary<string, object>
                {
                    ["TweenColor.from"] = new Color(0.42f, 0.086f, 0.086f, 0.078f),
                    ["TweenColor.to"] = new Color(0.8f, 0.1f, 0.1f, 0.6f),
                    ["TweenColor.duration"] = 0.5f,
                });
            },
            ["FontSelector"] = scene =>
            {
                scene.Root<FontSelector>(typeof(UILabel));
                scene.Tune(new Dictionary<string, object>
                {
                    ["FontSelector.androidFont"] = new Font { name = "Android" },
                    ["FontSelector.androidFontStyle"] = FontStyle.Bold,
                });
            },
        };

        /// <summary>
        /// Builds the named scene, or a scene of the one root component of that type name; false
        /// when there is neither.
        /// </summary>
        public static bool Build(string name)
        {
            SceneBuilder scene = new SceneBuilder();
            SceneBuilder.Screens.Clear();
            if (Named.TryGetValue(name, out Action<SceneBuilder> named))
            {
                named(scene);
                return true;
            }
            if (OneComponent.TryGetValue(name, out Action<SceneBuilder> one))
            {
                one(scene);
                return true;
            }
            Type type = typeof(SavedGamesHelper).Assembly.GetType(name);
            if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract) return false;
            scene.Root(type);
            return true;
        }
    }
}
