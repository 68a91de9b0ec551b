/*
 * After base handling, triggers the UI's flaps-out handler with a null argument if the flaps
 * button is enabled.
 */
using UnityEngine;

public class FlapsOutCommandController : GameplayActionCommandController {
    public override void OnActionClicked() {
      base.OnActionClicked();
      if (gameplayController.InGameUIController.IsFlapsButtonEnabled) {
        gameplayController.InGameUIController.OnFlapsOutButtonClicked(null);
      }
    }
  }
