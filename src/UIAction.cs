using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes NGUI's click and press on its button and sends each to the methods its configs name on
/// their targets: a click with the button's object, a press with its state.
/// </summary>
public class UIAction : MonoBehaviour
{
    public enum UIEventCategory
    {
        Click,
        Press
    }

    [SerializeField]
    private List<UIActionConfigs> actionConfigs = new List<UIActionConfigs>();

    public List<UIActionConfigs> ActionConfigs
    {
        get { return actionConfigs; }
    }

    public void OnClick()
    {
        Send(UIEventCategory.Click, gameObject);
    }

    public void OnPress(bool isPressed)
    {
        Send(UIEventCategory.Press, isPressed);
    }

    void Send(UIEventCategory category, object value)
    {
        foreach (UIActionConfigs configs in actionConfigs)
        {
            if (configs.eventCategory == category && configs.target != null)
            {
                configs.target.SendMessage(configs.methodName, value);
            }
        }
    }
}
