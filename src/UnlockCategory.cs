/// <summary>
/// An unlock category, None or DemoUnlocked; None is the default value.
/// </summary>
public enum UnlockCategory
{
    None,
    DemoUnlocked
}
