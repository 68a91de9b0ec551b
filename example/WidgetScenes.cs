using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>Scenes of one widget controller, with what sits beside it and its tuning.</summary>
    public static partial class Scenes
    {
        static void FailureUIControllerScene(SceneBuilder scene)
        {
            // The root is a FailureUIController with a UISprite and TweenColor beside it. The
            // tween goes from a faint dark red to a stronger red in half a second.
            scene.Root<FailureUIController>(typeof(UISprite), typeof(TweenColor));
            scene.Tune(new Dictionary<string, object>
            {
                ["TweenColor.from"] = new Color(0.42f, 0.086f, 0.086f, 0.078f),
                ["TweenColor.to"] = new Color(0.8f, 0.1f, 0.1f, 0.6f),
                ["TweenColor.duration"] = 0.5f,
            });
        }

        static void FontSelectorScene(SceneBuilder scene)
        {
            // The FontSelector sits on a UILabel, and its Android font is a bare Font named
            // "Android", set to bold.
            scene.Root<FontSelector>(typeof(UILabel));
            scene.Tune(new Dictionary<string, object>
            {
                ["FontSelector.androidFont"] = new Font { name = "Android" },
                ["FontSelector.androidFontStyle"] = FontStyle.Bold,
            });
        }
    }
}
