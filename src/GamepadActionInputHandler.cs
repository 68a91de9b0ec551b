/*
 * Turns named gamepad buttons into action commands: a click on button-down, a press when the held
 * state changes, and a +1 or -1 value change on every poll that a value button is held. Each event
 * calls Execute before the matching hook. Press and value polling run in FixedUpdate or Update
 * depending on fixedUpdate, while clicks always run in Update.
 */
using UnityEngine;

public class GamepadActionInputHandler : InputHandler<ActionCommandController> {
    [SerializeField] string buttonClick;
    [SerializeField] string buttonPress;
    [SerializeField] string buttonValueChangeMore;
    [SerializeField] string buttonValueChangeLess;

    /// <summary>
    /// Held state of buttonPress at the previous poll, so press events fire only on transitions;
    /// Reset clears it so the next press is seen as a change.
    /// </summary>
    bool lastIsPressed;

    protected override InputMethodSet InputMethod {
      get { return InputMethodSet.Gamepad; }
    }

    public void FixedUpdate() {
      if (!fixedUpdate) return;
      if (!IsEnabled || !Command.CanExecute) return;
      UpdateActionPressed(); UpdateActionValueChanged();
    }

    public void Update() {
      if (!IsEnabled || !Command.CanExecute) return;
      // A button-down holds for one frame only, so clicks are read on frames even with fixedUpdate.
      UpdateActionClick();
      if (fixedUpdate) return;
      UpdateActionPressed(); UpdateActionValueChanged();
    }

    public override void Reset() {
      base.Reset();
      lastIsPressed = false;
    }

    void UpdateActionClick() {
      if (!string.IsNullOrEmpty(buttonClick) && Input.GetButtonDown(buttonClick)) {
        Command.Execute();
        Command.OnActionClicked();
      }
    }

    void UpdateActionPressed() {
      bool isPressed = !string.IsNullOrEmpty(buttonPress) && Input.GetButton(buttonPress);
      if (isPressed != lastIsPressed) {
        Command.Execute();
        Command.OnActionPressed(isPressed);
      }
      lastIsPressed = isPressed;
    }

    void UpdateActionValueChanged() {
      // The two value buttons are checked independently, so holding both sends +1 and then -1 in
      // the same poll.
      if (!string.IsNullOrEmpty(buttonValueChangeMore) && Input.GetButton(buttonValueChangeMore)) {
        Command.Execute(1f);
        Command.OnActionValueChanged();
      }
      if (!string.IsNullOrEmpty(buttonValueChangeLess) && Input.GetButton(buttonValueChangeLess)) {
        Command.Execute(-1f);
        Command.OnActionValueChanged();
      }
    }
  }
