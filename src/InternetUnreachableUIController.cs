using System;
using UnityEngine;

/// <summary>
/// The pop-up that hides the mission board while the network is unreachable; once it is
/// reachable, the pop-up reports it with the pack whose board waits.
/// </summary>
public class InternetUnreachableUIController : MonoBehaviour
{
    public MissionPackSet MissionPackSet { get; set; }

    public event Action<MissionPackSet> InternetReached;

    public void Update()
    {
        if (ConnectionUtilities.IsInternetReachable())
        {
            EventUtilities.NotifyAction(InternetReached, MissionPackSet);
        }
    }
}
