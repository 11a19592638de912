using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  public class MusicToggle : ToggleBinding, IMB_Start {
    public void Start() {
      // Flips the shared setting. The toggle's look follows through the subscription below, so
      // changes made elsewhere show too.
      uiClick.subscribe(gameObject, _ => AudioSettings.musicEnabled.value = !AudioSettings.musicEnabled.value);
      AudioSettings.musicEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
