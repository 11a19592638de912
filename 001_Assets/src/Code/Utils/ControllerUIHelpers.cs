using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Utils {
  public static class ControllerUIHelpers {
    /// <summary>The images, which show a controller's buttons, show while the state is enabled and a controller is connected.</summary>
    public static void enableImages(GameObject go, IRxVal<PlayUI.ButtonState> state, Image[] images) =>
      state.subscribe(go, s => {
        foreach (var image in images) image.enabled = s.isEnabled() && InputManager.Devices.Count > 0;
      });
  }
}
