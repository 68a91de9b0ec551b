using UnityEngine;

/// <summary>
/// Input helpers.
/// </summary>
public static class GameUtilities
{
    /// <summary>
    /// The elevator on 0..1, 0.5 level: the device's pitch, from its forward tilt and gravity
    /// along its face, against the neutral angle it is held at; a quarter turn from neutral gives
    /// 0 or 1.
    /// </summary>
    public static float GetAxisYFactor(float axisY, float axisZ, float neutralPitchAngle)
    {
        float angle = -Mathf.Atan2(axisY, axisZ) * Mathf.Rad2Deg;
        angle = angle < 0f ? angle + 360f : angle;
        float difference = Mathf.Clamp((neutralPitchAngle - angle) / 90f, -1f, 1f);
        return (1f + difference) * 0.5f;
    }
}
