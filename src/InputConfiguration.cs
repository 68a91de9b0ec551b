using System.Collections.Generic;

/// <summary>
/// The input methods the game reads: the device tilt and a gamepad's buttons.
/// </summary>
public static class InputConfiguration
{
    public static readonly List<InputMethodSet> InputMethods = new List<InputMethodSet>
    {
        InputMethodSet.Acceleration,
        InputMethodSet.Gamepad,
    };
}
