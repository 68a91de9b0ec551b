/// <summary>
/// A single tag, Level, with value 0.
/// </summary>
public enum GameThriveTagSet
{
    Level
}
