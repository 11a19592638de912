/*
 * Keeps the accelerometer setting and this toggle in sync, in both directions.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  public class AccelerometerToggle : ToggleBinding, IMB_Start {
    public bool enablesAccelerometer;
    public void Start() {
      base.uiClick.subscribe(
        gameObject, _ => Settings.accelerometerControls.value = enablesAccelerometer
      );
      // Because of the XOR the toggle shows as on exactly when the setting equals
      // enablesAccelerometer.
      Settings.accelerometerControls.subscribe(
        gameObject, b => setEnabled(b ^ !enablesAccelerometer)
      );
    }
  }
}
