/*
 * After base handling, forwards brake press and release to the in-game UI, but only while its
 * brakes button is enabled.
 */
using UnityEngine;

public class BrakesCommandController : GameplayActionCommandController {
    public override void OnActionPressed(bool isPressed) {
      base.OnActionPressed(isPressed);
      if (gameplayController.InGameUIController.IsBreaksButtonEnabled) {
        gameplayController.InGameUIController.OnBrakesButtonPressed(isPressed);
      }
    }
  }
