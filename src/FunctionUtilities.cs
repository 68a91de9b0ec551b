/// <summary>
/// Angle helpers.
/// </summary>
public static class FunctionUtilities
{
    /// <summary>An angle in degrees folded to -180..180, e.g. 350 gives -10.</summary>
    public static float GetAngleIn180(float angle)
    {
        angle %= 360f;
        if (angle > 180f) angle -= 360f;
        if (angle < -180f) angle += 360f;
        return angle;
    }
}
