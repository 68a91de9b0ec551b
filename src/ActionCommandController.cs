/*
 * Command controller for button-style input that passes itself to SetupInputHandlers on enable and
 * offers empty click, press and value-change hooks for subclasses.
 */
using UnityEngine;

public class ActionCommandController : CommandController {
     public override void OnEnable() {
      this.SetupInputHandlers<ActionCommandController>(this);
      base.OnEnable();
    }

    public virtual void OnActionClicked() {}
    public virtual void OnActionPressed(bool isPressed) { }
    public virtual void OnActionValueChanged() { }
  }
