using System;

/// <summary>
/// How the cockpit view swells at a landing event: to scale, easing back over duration seconds.
/// </summary>
[Serializable]
public class UIScaleEventConfigs
{
    public UIScaleEventSet eventSet;
    public float scale = 1.1f;
    public float duration = 0.5f;
}
