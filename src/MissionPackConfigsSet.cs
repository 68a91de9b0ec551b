using System;
using System.Collections.Generic;

/// <summary>
/// A mission pack's data: its board's look and the missions it offers.
/// </summary>
[Serializable]
public class MissionPackConfigsSet
{
    public MissionPackSet missionPackSet;
    public MissionPackConfigs missionPackConfigs;
    public List<MissionConfigs> missions;
}
