using System;
using UnityEngine;

/// <summary>
/// How a board slot shows a mission status, and whether the mission can be played in it.
/// </summary>
[Serializable]
public class MissionStatusConfigsSet
{
    public MissionStatusSet missionStatusSet;
    public string statusKey;
    public Color statusColor;
    public bool isActiveMission;
}
