/*
 * Gates a fire action behind a cooldown. The MonoBehaviour relays Unity's Update to an event, and
 * a subclass of Init hooks into that event. It fires when its fire button or controller action is
 * held and the cooldown has run out, then refills the cooldown from getCooldown. The fire image's
 * fill shows the cooldown progress. Init must be disposed to unhook from the event.
 */
using System;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static Assets.Code.Screens.PlayUI.PlayUI;

namespace Assets.Code.Screens.PlayUI.Modules {
  public class CooldownModule : MonoBehaviour, IMB_Update {
    [SerializeField, NotNull] UIClickForwarder _fireButton;
    /// <summary> This one is just a visual representation of cooldown progress. Not a real button. </summary>
    [SerializeField, NotNull, FormerlySerializedAs("fireImage")] Image _fireImage;

    private event Action onUpdate;
    public void Update() { onUpdate?.Invoke(); }

    public UIClickForwarder fireButton => _fireButton;
    public Image fireImage => _fireImage;

    public abstract class Init : IDisposable {
      private readonly CooldownModule backing;
      private readonly bool filledOnStart;
      private readonly PlayUIButton fireButton;
      
      protected readonly DisposableTracker dt = new DisposableTracker();
      private float currentCooldown;
      private float fireCooldown;
      private readonly Subject<Unit> editorFireClick = new Subject<Unit>();

      protected Init(
        CooldownModule backing, IRxVal<bool> actionsActive, PlayerAction controllerAction, bool filledOnStart = false
      ) {
        this.backing = backing;
        this.filledOnStart = filledOnStart;
        backing.onUpdate += onUpdate;
        dt.track(new Subscription(() => {
          if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
          backing.onUpdate -= onUpdate;
        }));
        // The button counts only while actionsActive is true; its isDown state is read every frame
        // in onUpdate.
        fireButton = new PlayUIButton(
          backing, new[] { backing._fireButton.gameObject }, new[] { controllerAction },
          isActive: () => actionsActive.value
        );
      }

      /// <summary>
      /// Both cooldowns start at 0, so the else branch seeds them on the first frame where no shot
      /// happens. filledOnStart keeps currentCooldown at 0, which makes the first shot ready. A
      /// button held on the very first frame fires anyway, since currentCooldown is already below
      /// 0.
      /// </summary>
      protected virtual void onUpdate() {
        currentCooldown -= Time.deltaTime;
        if (fireButton.isDown && currentCooldown < 0) {
          fire();
          resetCooldown();
        }
        else if (fireCooldown == 0) {
          var initCooldown = getCooldown();
          currentCooldown = filledOnStart ? 0 : initCooldown;
          fireCooldown = initCooldown;
        }
        // InverseLerp clamps to 0..1. For example, with fireCooldown 2 and currentCooldown 0.5 the
        // fill is 0.75, and it reaches 1 once the cooldown hits 0.
        backing.fireImage.fillAmount = Mathf.InverseLerp(fireCooldown, 0, currentCooldown);
        // Pushes one unit to editorFireClick on every frame that Keypad0 is held.
        if (Input.GetKey(KeyCode.Keypad0)) editorFireClick.push(F.unit);
      }

      /// <summary>
      /// Sets both values equal so the fill restarts from 0.
      /// </summary>
      private void resetCooldown() => currentCooldown = fireCooldown = getCooldown();

      public void Dispose() {
        dt.Dispose();
      }

      protected abstract void fire();
      protected abstract float getCooldown();
    }
  }
}
