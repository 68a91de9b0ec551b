using System;
using UnityEngine;

/// <summary>
/// The game's clock for countdowns. The app start time is set on the first frame, and listeners
/// are told once it is.
/// </summary>
public class TimeRef : MonoBehaviour
{
    static TimeRef sharedRef;

    public static TimeRef SharedRef
    {
        get
        {
            if (sharedRef == null)
            {
                sharedRef = SingletonUtilities.GetInstance<TimeRef>("Prefabs/", "TimeRef");
            }
            return sharedRef;
        }
    }

    public static bool SharedRefCreated
    {
        get { return sharedRef != null; }
    }

    public event Action<TimeRef> AppStartTimeWasSet;

    public bool IsAppStartTimeSet { get; private set; }

    public DateTime AppStartTime { get; private set; }

    public DateTime Now
    {
        get { return DateTime.UtcNow; }
    }

    public void Start()
    {
        AppStartTime = Now;
        IsAppStartTimeSet = true;
        EventUtilities.NotifyAction(AppStartTimeWasSet, this);
    }
}
