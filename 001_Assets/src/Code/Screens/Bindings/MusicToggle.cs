/*
 * A toggle that flips the global music setting when clicked and mirrors that setting in its own
 * enabled state. Both subscriptions end with the GameObject.
 */
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  public class MusicToggle : ToggleBinding, IMB_Start {
    public void Start() {
      uiClick.subscribe(gameObject, _ => AudioSettings.musicEnabled.value = !AudioSettings.musicEnabled.value);
      AudioSettings.musicEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
