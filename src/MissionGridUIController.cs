using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pack's grid of mission slots, with its monitor background and weather icons. The board shows
/// a clone of it.
/// </summary>
public class MissionGridUIController : MonoBehaviour
{
    [SerializeField]
    private MissionPackSet missionPackSet;
    [SerializeField]
    private List<MissionSlotUIController> missionSlots;
    [SerializeField]
    private int maxActivableSlots;
    [SerializeField]
    private string missionMonitorBackgroundSpriteName;
    [SerializeField]
    private string weatherIconPrefix;

    public MissionPackSet MissionPackSet
    {
        get { return missionPackSet; }
    }

    public List<MissionSlotUIController> MissionSlots
    {
        get { return missionSlots; }
    }

    /// <summary>The first slots that may turn Mayday.</summary>
    public int MaxActivableSlots
    {
        get { return maxActivableSlots; }
    }

    public string MissionMonitorBackgroundSpriteName
    {
        get { return missionMonitorBackgroundSpriteName; }
    }

    /// <summary>The grid's icon of a weather icon set, such as "Storm".</summary>
    public string GetWeatherIconFromSetName(string weatherIconSetName)
    {
        return weatherIconPrefix + weatherIconSetName;
    }
}
