using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The settings' notifications toggle: a tap turns the game's reminders on or off.</summary>
  public class NotificationToggle : ToggleBinding, IMB_Start {
    public void Start() {
      uiClick.subscribe(gameObject, _ => Settings.localNotificationsEnabled.value = !Settings.localNotificationsEnabled.value);
      Settings.localNotificationsEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
