/*
 * Axis command controller that passes itself to SetupInputHandlers before base OnEnable.
 */
using UnityEngine;

public class AxisCommandController : CommandController {
    public override void OnEnable() {
      this.SetupInputHandlers<AxisCommandController>(this);
      base.OnEnable();
    }
  }
