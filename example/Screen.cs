using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the screen shows: each active label's text (with its font and style when one is set),
    /// each active sprite's name and colour, each active input field's value, the tutorial quad's
    /// turn, and the active screens.
    /// </summary>
    public static class Screen
    {
        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject gameObject in EngineHost.SceneObjects().Where(o => o.activeInHierarchy))
            {
                foreach (UIWidget widget in gameObject.GetComponents<UIWidget>())
                {
                    if (!widget.enabled) continue;
                    if (widget is UILabel label) text.AppendLine("label " + Path(gameObject) + ": " + label.text + Font(label));
                    if (widget is UISprite sprite) text.AppendLine("sprite " + Path(gameObject) + ": " + sprite.spriteName + " " + sprite.color);
                }
                foreach (UIInput input in gameObject.GetComponents<UIInput>()) text.AppendLine("input " + Path(gameObject) + ": " + input.value);
                if (gameObject.GetComponent<TutorialQuadController>() != null) text.AppendLine("quad " + Path(gameObject) + ": " + gameObject.transform.localEulerAngles);
            }
            string[] screens = SceneBuilder.Screens.Where(o => o != null && o.activeInHierarchy).Select(Path).ToArray();
            text.AppendLine("screens: " + string.Join(", ", screens));
            return text.ToString();
        }

        static string Font(UILabel label)
        {
            return label.trueTypeFont == null ? string.Empty : " (font " + label.trueTypeFont.name + ", " + label.fontStyle + ")";
        }

        static string Path(GameObject gameObject)
        {
            Transform parent = gameObject.transform.parent;
            return parent == null ? gameObject.name : Path(parent.gameObject) + "/" + gameObject.name;
        }
    }
}
