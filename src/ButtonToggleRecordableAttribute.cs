/*
 * Records and replays a button's clicked or pressed state. The button callbacks set wasClicked,
 * and RecordData turns it into steps. During playback, SetData compares each played value with
 * wasClicked. For the Click category it calls OnClick on a false-to-true change, and for Press it
 * calls OnPress on any change, then stores the played value.
 */
using UnityEngine;

public class ButtonToggleRecordableAttribute : RecordableAttribute
{
    [SerializeField]
    private UIAction button;

    [SerializeField]
    private UIAction.UIEventCategory eventCategory;

    //since the successful playback depends on tracking the toggle state of the button,
    //these variables track the state with no reflection to their virtual counterparts
    private bool wasClicked = false;
    private bool previousWasClicked = false;
    private bool firstStepSaved = false;

    public void OnButtonClicked(object sender)
    {
        wasClicked = true;
    }

    public void OnButtonPressed(bool isPressed)
    {
        wasClicked = isPressed;
    }

    public override RecordingStep RecordData(float elapsedTime)
    {
        // A step is emitted on the first call and after that only when the state changed;
        // otherwise the method returns null. For example, states false, false, true give steps on
        // the first and third calls.
        if (!firstStepSaved || (wasClicked != previousWasClicked))
        {
            RecordingStep step = new RecordingStep();
            step.time = elapsedTime;
            step.recordable = GetData();

            firstStepSaved = true;
            previousWasClicked = wasClicked;
            return step;
        }

        return null;
    }

    public override void ResetData()
    {
        base.ResetData();
        wasClicked = false;
        previousWasClicked = false;
        firstStepSaved = false;
    }

    public override void SetData()
    {
        bool clicked = (bool)PlaybackData;
        if ((clicked == true) && (wasClicked == false) && eventCategory.Equals(UIAction.UIEventCategory.Click))
        {
            button.OnClick();
        }
        if ((clicked != wasClicked) && eventCategory.Equals(UIAction.UIEventCategory.Press))
        {
            button.OnPress(clicked);
        }
        wasClicked = clicked;
    }

    public override object GetData()
    {
        return wasClicked;
    }

    protected override object InterpolatePlaybackData(float elapsedTime, RecordingStep step, RecordingStep nextStep)
    {
        return step.recordable;
    }
}
