/*
 * Binds a toggle to the global sounds-enabled setting. A click flips the setting and plays the
 * click sound. The toggle's look follows the setting, including changes made elsewhere.
 */
namespace Assets.Code.Screens.Bindings {
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.LORVARELLib.Reactive;
  using Assets.modules.module_sounds;
  using com.beltelor.LORVARELLib.Components.Interfaces;

  public class SoundToggle : ToggleBinding, IMB_Start {
    [UnityEngine.SerializeField] SoundInfo clickSound;

    public void Start() {
      uiClick.subscribe(gameObject, _ => {
        AudioSettings.soundsEnabled.value = !AudioSettings.soundsEnabled.value;
        clickSound.playIfSet();
      });

      AudioSettings.soundsEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
