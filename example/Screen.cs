using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What the screen shows: each active label's text, each active sprite's name and colour, and
    /// the active screens.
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
                    if (widget is UILabel label) text.AppendLine("label " + Path(gameObject) + ": " + label.text);
                    if (widget is UISprite sprite) text.AppendLine("sprite " + Path(gameObject) + ": " + sprite.spriteName + " " + sprite.color);
                }
                foreach (UIInput input in gameObject.GetComponents<UIInput>()) text.AppendLine("input " + Path(gameObject) + ": " + input.value);
            }
            string[] screens = SceneBuilder.Screens.Where(o => o != null && o.activeInHierarchy).Select(Path).ToArray();
            text.AppendLine("screens: " + string.Join(", ", screens));
            return text.ToString();
        }

        static string Path(GameObject gameObject)
        {
            Transform parent = gameObject.transform.parent;
            return parent == null ? gameObject.name : Path(parent.gameObject) + "/" + gameObject.name;
        }
    }
}
