/// <summary>
/// The input methods a handler reads, checked against the configured ones.
/// </summary>
public enum InputMethodSet
{
    Acceleration,
    Gamepad
}
