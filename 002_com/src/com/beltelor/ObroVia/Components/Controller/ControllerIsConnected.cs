using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.Controller {
  public static class ControllerIsConnected {
    /// <summary>Android's InputDevice source flags of a gamepad and of a joystick.</summary>
    const int SOURCE_GAMEPAD = 0x00000401, SOURCE_JOYSTICK = 0x01000010;

    /// <summary>True while a gamepad or a joystick is plugged in or paired; looked at once a second.</summary>
    public static readonly IRxVal<bool> isConnected = RxVal.a(anyConnected(), rx =>
      ASync.EveryXSeconds(1, () => {
        rx.value = anyConnected();
        return true;
      })
    );

    /// <summary>Asks Android for its input devices; there is no controller on other platforms.</summary>
    static bool anyConnected() {
      if (Application.platform != RuntimePlatform.Android) return false;
      using (var inputDevice = new AndroidJavaClass("android.view.InputDevice")) {
        var ids = inputDevice.CallStatic<int[]>("getDeviceIds");
        if (ids == null) return false;
        foreach (var id in ids) {
          using (var device = inputDevice.CallStatic<AndroidJavaObject>("getDevice", id)) {
            if (device == null) continue;
            var sources = device.Call<int>("getSources");
            if ((sources & SOURCE_GAMEPAD) == SOURCE_GAMEPAD || (sources & SOURCE_JOYSTICK) == SOURCE_JOYSTICK) return true;
          }
        }
      }
      return false;
    }
  }
}
