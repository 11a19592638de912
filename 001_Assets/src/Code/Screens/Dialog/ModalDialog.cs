/*
 * Shows modal dialogs with text and positive or negative buttons, sliding them in on open and out
 * on close. run builds the dialog and asks its binding to set up the buttons, and setup subscribes
 * to the action stream, starts the entry animation and records the dialog in a static list.
 * handleBack uses that list to send the dialog's close action to the newest open dialog. The first
 * action received closes the dialog, and a BA_Code action's callback runs once the slide-out has
 * completed.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  public partial class ModalDialog : FloatingWindow {
    public enum ButtonType { POSITIVE, NEGATIVE }

    /// <summary>
    /// Equality compares text with static string.Equals and compares type, so two values with null
    /// text and the same type are equal, and null text hashes as 0.
    /// </summary>
    public struct ButtonCommonData : System.IEquatable<ButtonCommonData> {
      public readonly string text;
      public readonly ButtonType type;
      public ButtonCommonData(string text, ButtonType type) {
        this.text = text;
        this.type = type;
      }

      public override string ToString() => "ButtonCommonData(" + $"text: {text}, " + $"type: {type}" + ")";

      public override int GetHashCode() {
        var hashCode = 0;
        unchecked {
          // Starting from 0, the first step leaves only the text hash; the second multiplies that
          // by 397 and XORs in the type hash, with overflow wrapping.
          hashCode = hashCode * 397 ^ (text == null ? 0 : text.GetHashCode());
          hashCode = hashCode * 397 ^ type.GetHashCode();
        }
        return hashCode;
      }

      public bool Equals(ButtonCommonData other) =>
        string.Equals(text, other.text) && type == other.type;

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is ButtonCommonData && Equals((ButtonCommonData) obj);
      }

      public static bool operator ==(ButtonCommonData left, ButtonCommonData right) => left.Equals(right);
      public static bool operator !=(ButtonCommonData left, ButtonCommonData right) => !left.Equals(right);
    }

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly ButtonAction action;

      public ButtonData(ButtonCommonData common, ButtonAction action = null) {
        this.common = common;
        // A missing action becomes the shared BA_NoOp instance, so values built through these
        // constructors never carry a null action.
        this.action = action ?? BA_NoOp.instance;
      }

      public ButtonData(string text, ButtonType type, ButtonAction action = null) : 
        this(new ButtonCommonData(text, type), action) {}
    }

    public IObservable<ButtonAction> onButton { get; private set; }
    /// <summary>
    /// Carries the closeAction pushed by handleBack; setup routes it to the same handler as button
    /// presses.
    /// </summary>
    readonly Subject<ButtonAction> onBack = new Subject<ButtonAction>();
    private ISubscription subscription;
    /// <summary>
    /// Open dialogs in the order setup ran; handleBack reads the last entry, and the handler
    /// removes a dialog as it starts closing.
    /// </summary>
    static readonly List<ModalDialog> dialogList = new List<ModalDialog>();
    readonly ButtonAction closeAction;

    /** Returns whether or not dialog was closed */
    public static bool handleBack() {
      //since we can have multiple ModalDialogs, the correct one is the last one
      if (dialogList.Count == 0) return false;

      var dialog = dialogList[dialogList.Count - 1];
      // Only pushes the action; the handler in setup removes the dialog and animates it out.
      dialog.onBack.push(dialog.closeAction);
      return true;
    }

    protected ModalDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) : 
      base(pool, size) {
      this.closeAction = closeAction;
    }

    public static ModalDialog run(
      string text, These<ButtonData, ButtonData> buttons,
      GameObjectPool<DialogBinding> pool, ButtonAction closeAction,
      bool showClose = false,
      Vector2 size = new Vector2()
    ) {
      var modalDialog = new ModalDialog(pool, size, closeAction);
      // The binding builds the button views and returns the stream of actions they emit.
      setup(modalDialog, modalDialog.binding.setupForModalDialog(text, buttons, showClose, closeAction));
      return modalDialog;
    }

    protected static void setup(ModalDialog md, IObservable<ButtonAction> onButton) {
      md.onButton = onButton;
      // The first action, from a button or from back, calls close, which unsubscribes this handler
      // so later presses are ignored.
      md.subscription = onButton.join(md.onBack).subscribe(
        NeverDisposeDisposableTracker.instance,
        a => {
          md.close().onComplete(_ => (a as BA_Code)?.onClick());
          dialogList.Remove(md);
        }
      );
      // The dialog is added after subscribing, so handleBack only reaches dialogs whose back
      // stream already has a listener.
      md.startAnimation();
      dialogList.Add(md);
    }

    void startAnimation() {
      // From() starts the tween at local Y 1000 and moves it to the current Y; SetUpdate(true)
      // runs it on unscaled time so it plays even when the time scale is zero.
      gameObject.transform.DOLocalMoveY(1000f, binding.animationDuration).SetUpdate(true).From();
    }

    Future<Unit> close() {
      subscription.unsubscribe();

      //hide a overlay, so its clickable - Android fix
      binding.overlay.gameObject.SetActive(false);

      // The future completes when the slide to local Y -1000 finishes, and the window is then
      // disposed.
      return Future<Unit>.async(
        p =>
          gameObject.transform.DOLocalMoveY(-1000f, binding.animationDuration).SetUpdate(true).OnComplete(() => {
          p.complete(F.unit);
          Dispose();
        })
      );
    }

    /// <summary>
    /// The private constructor makes instance the only object of this type.
    /// </summary>
    public class BA_NoOp : ButtonAction {
      public static readonly BA_NoOp instance = new BA_NoOp();
      BA_NoOp() {}
    }

    /// <summary>
    /// The only action whose callback setup runs; other actions just close the dialog.
    /// </summary>
    public class BA_Code : ButtonAction {
      public readonly System.Action onClick;
      public BA_Code(System.Action onClick) => this.onClick = onClick;
    }
  }
}
