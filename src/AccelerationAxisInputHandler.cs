/*
 * Feeds the device accelerometer vector to the attached axis command, either every frame or every
 * physics step depending on fixedUpdate, while the handler is enabled.
 */
using UnityEngine;

public class AccelerationAxisInputHandler : InputHandler<AxisCommandController> {
    protected override InputMethodSet InputMethod {
      get { return InputMethodSet.Acceleration; }
    }

    public void FixedUpdate() {
      if (!fixedUpdate) return;
      if (!IsEnabled) return;
      UpdateAxis();
    }

    public void Update() {
      if (fixedUpdate) return;
      if (!IsEnabled) return;
      UpdateAxis();
    }

    void UpdateAxis() {
      Command.Execute(Input.acceleration);
    }
  }
