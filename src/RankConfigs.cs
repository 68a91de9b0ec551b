using System;

/// <summary>
/// The weighted stars a pilot rank needs.
/// </summary>
[Serializable]
public class RankConfigs
{
    public DriverClassSet rankSet;
    public int rankStars;
}
