/*
 * A modal dialog whose buttons act on the text typed in. runInput builds the dialog through the
 * base constructor, has the binding lay out the message, the placeholder, the buttons and the
 * optional close button, and then hands what the binding returns to ModalDialog's setup.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>A modal dialog with a text input; its buttons act on the text typed in.</summary>
  public class ModalInputDialog : ModalDialog {
    /// <summary>
    /// Hides ModalDialog.ButtonData: here the action is given the typed text and returns what the
    /// dialog does next.
    /// </summary>
    public new struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly Fn<string, ButtonAction> action;

      public ButtonData(ButtonCommonData common, Fn<string, ButtonAction> action = null) {
        this.common = common;
        // As with ModalDialog.ButtonData, a null action becomes the shared no-op.
        this.action = action ?? (_ => BA_NoOp.instance);
      }

      public ButtonData(string text, ButtonType type, Fn<string, ButtonAction> action = null) :
        this(new ButtonCommonData(text, type), action) {}
    }

    ModalInputDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) :
      base(pool, size, closeAction) {}

    public static ModalInputDialog runInput(
      string text, string inputPlaceholder, These<ButtonData, ButtonData> buttons,
      GameObjectPool<DialogBinding> pool, ButtonAction closeAction,
      bool showClose = false,
      Vector2 size = new Vector2()
    ) {
      // The dialog is constructed first, because its binding is what gets laid out on the next
      // line.
      var dialog = new ModalInputDialog(pool, size, closeAction);
      setup(dialog, dialog.binding.setupForModalInputDialog(text, inputPlaceholder, buttons, showClose, closeAction));
      return dialog;
    }
  }
}
