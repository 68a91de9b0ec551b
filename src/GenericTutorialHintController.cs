using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hint balloon of steps: it shows the first step's text when enabled, each forward press shows
/// the next, and the press on the last step says the steps are over.
/// </summary>
public class GenericTutorialHintController : MonoBehaviour
{
    [SerializeField]
    private UILabel balloonText;
    [SerializeField]
    private List<string> stepKeys;

    private int stepIndex;

    public event Action<GenericTutorialHintController, bool> ForwardButtonPressed;

    public UILabel BalloonText
    {
        get { return balloonText; }
    }

    public void OnEnable()
    {
        stepIndex = 0;
        ShowStep();
    }

    public void OnForwardButtonClicked()
    {
        stepIndex++;
        bool stepsOver = stepIndex >= stepKeys.Count;
        ShowStep();
        EventUtilities.NotifyAction(ForwardButtonPressed, this, stepsOver);
    }

    private void ShowStep()
    {
        if (stepIndex < stepKeys.Count)
        {
            LocalizationUtilities.LocalizeLabel(balloonText, stepKeys[stepIndex]);
        }
    }
}
