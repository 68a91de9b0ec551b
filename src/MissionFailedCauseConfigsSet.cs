using System;

/// <summary>
/// The title and hint shown for a cause of failure.
/// </summary>
[Serializable]
public class MissionFailedCauseConfigsSet
{
    public MissionFailedCauseSet missionFailedCauseSet;
    public string titleKey;
    public string hintKey;
}
