// Stand-in for the phone's native toolkit: alerts, the back key, the app rater and the build
// version. Alerts are written to the log; the host presses the back key and the alert's buttons
// through PressBack and PressAlertButton. The app rater agrees unless RatingConditionsMet is
// cleared.
using System;
using UnityEngine;

public class NativeToolkitManager
{
    static NativeToolkitManager sharedManager;

    public static NativeToolkitManager SharedManager
    {
        get { return sharedManager ?? (sharedManager = new NativeToolkitManager()); }
    }

    public static bool SharedManagerCreated
    {
        get { return sharedManager != null; }
    }

    public event Action<string> AlertButtonClicked;
    public event Action KeyBackPressed;

    public bool RatingConditionsMet = true;

    public void PressBack()
    {
        KeyBackPressed?.Invoke();
    }

    public void PressAlertButton(int index)
    {
        AlertButtonClicked?.Invoke(index.ToString());
    }

    public string GetBuildVersion()
    {
        return "1.0";
    }

    public void ShowQuestionAlertView(string title, string message, string yesButton, string noButton)
    {
        Debug.Log("Alert: " + title + " - " + message + " [" + yesButton + " / " + noButton + "]");
    }

    public bool AppiRaterRatingConditionsMet()
    {
        return RatingConditionsMet;
    }

    public void AppiRaterIncrementRatingCount()
    {
        Debug.Log("App rater: prompt shown");
    }

    public void AppiRaterRateButtonPressed()
    {
        Debug.Log("App rater: rate");
    }

    public void AppiRaterNotNowButtonPressed()
    {
        Debug.Log("App rater: not now");
    }
}
