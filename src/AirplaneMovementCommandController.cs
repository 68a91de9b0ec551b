/*
 * Forwards an axis vector to the gameplay input controller unless execution is blocked or the
 * autopilot is active, then sets the neutral pitch angle: the stored preference when acceleration
 * input is configured, otherwise 180.
 */
using System;

using UnityEngine;

public class AirplaneMovementCommandController : GameplayAxisCommandController {
    bool UseNeutralAngle {
      get {
        return InputConfiguration.InputMethods.Contains(InputMethodSet.Acceleration);
      }
    }

    public override void Execute(Vector3 axis) {
      if (!CanExecute || gameplayController.AirplaneController.AutopilotActive) {
        return;
      }
      gameplayController.InputController.InputAxis = axis;
      float neutralPitch = PlayerPrefsUtilities.GetFloat("NeutralPitchAngle",
                                                         GameConstants.MainConstants.NeutralPitchAngleValue);
      gameplayController.InputController.NeutralPitchAngle = UseNeutralAngle ? neutralPitch : 180f;
    }
  }
