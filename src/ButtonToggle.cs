using System;
using UnityEngine;

/// <summary>
/// An on/off button: each click flips it and tells ButtonToggled its new state; its sprite shows
/// the state by its alpha.
/// </summary>
public class ButtonToggle : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;

    private bool isOn;

    public event Action<bool> ButtonToggled;

    public bool IsOn
    {
        get { return this.isOn; }
        set
        {
            this.isOn = value;
            this.sprite.alpha = value ? 1f : 0.5f;
        }
    }

    public void OnClick()
    {
        this.IsOn = !this.isOn;
        EventUtilities.NotifyAction(this.ButtonToggled, this.isOn);
    }
}
