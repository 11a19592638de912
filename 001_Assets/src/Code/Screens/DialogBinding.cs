/*
 * Binds a dialog prefab's body text, buttons, close button, input field and overlay.
 * Floating-window setup shows only the text. Both modal variants delegate to the generic
 * setupForModalDialog, which instantiates one or two buttons from prefabs. It merges their clicks
 * with the close button into one observable of ButtonAction. The buttons created by the last modal
 * setup are remembered, so the next setup destroys them before building new ones.
 */
using System;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.Dialog;
using Code.Screens.Dialog;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using static Assets.Code.Screens.Dialog.ModalDialog;

namespace Assets.Code.Screens {
  using com.beltelor.LORVARELLib.Reactive;
  public class DialogBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _text;
    [SerializeField, NotNull] GameObject _closeButton;
    [SerializeField, NotNull] DialogButtonPrefab _positiveButton, _negativeButton;
    [SerializeField, NotNull] Transform _buttonsContainer;
    [SerializeField, NotNull] InputField _input;
    [SerializeField, NotNull] GameObject _overlay;
    [SerializeField] float _animationDuration = 0.4f;

    /// <summary>
    /// Buttons instantiated by the previous modal setup, kept so they can be destroyed on the next
    /// call.
    /// </summary>
    Option<DialogButton> firstButtonOpt = Option<DialogButton>.None, secondButtonOpt = Option<DialogButton>.None;

    void commonSetup(string body) => _text.text = body;
    
    public void setupForFloatingWindow(string body) {
      commonSetup(body);
      _overlay.SetActive(false);
      _closeButton.SetActive(false);
      _input.gameObject.SetActive(false);
    }

    public IObservable<ButtonAction> setupForModalDialog(
      string body, These<ButtonData, ButtonData> buttons, bool showClose, ButtonAction closeAction
    ) {

      return setupForModalDialog(
        body, 
        buttons, 
        showClose, 
        closeAction, 
        false,
        b => b.common,
        b => b.action
      );
    }

    public IObservable<ButtonAction> setupForModalInputDialog(
      string body, string inputPlaceholder,
      These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData> buttons, 
      bool showClose, ButtonAction closeAction
    ) {
      _input.placeholder.GetComponent<Text>().text = inputPlaceholder;
      // Clearing the field keeps text typed in an earlier dialog from reaching this one's actions.
      _input.text = "";

      // The action extractor reads _input.text inside the click mapping, so each button gets the
      // text present when it is pressed, not at setup time.
      return setupForModalDialog(
        body, 
        buttons, 
        showClose,
        closeAction,
        true,
        b => b.common, 
        b => b.action(_input.text)
      );


    }

    public IObservable<ButtonAction> setupForModalDialog<BtnData>(
      string body, These<BtnData, BtnData> buttons, bool showClose, ButtonAction closeAction,
      bool showInput,
      Fn<BtnData, ButtonCommonData> extractCommonData, Fn<BtnData, ButtonAction> extractAction
      ) {
      // Uses the positive prefab only for ButtonType.POSITIVE; every other type gets the negative
      // prefab. Each new button is parented under _buttonsContainer and paired with its click
      // stream, mapped to that button's action.
      Tpl<DialogButton, IObservable<ButtonAction>> setupButton(BtnData data) {
        var commonData = extractCommonData(data);
        var button = Instantiate(commonData.type == ButtonType.POSITIVE 
          ? _positiveButton.prefab 
          : _negativeButton.prefab, _buttonsContainer);
        button.text.text = commonData.text;
        return F.t(button,
          button.clickForwarder.onClick.map(_ => extractAction(data))
        );
      }

      commonSetup(body);
      _overlay.SetActive(true);
      _closeButton.SetActive(showClose);
      _input.gameObject.SetActive(showInput);

      // Removes buttons left from an earlier setup so repeated calls don't stack extra buttons in
      // the container.
      foreach (var firstButton in firstButtonOpt) Destroy(firstButton.gameObject);
      foreach (var secondButton in secondButtonOpt) Destroy(secondButton.gameObject);

      // The first button always exists and the second is optional. With only one ButtonData, _2 is
      // None and only one button is built.
      var buttonsT = buttons.asTuple();
      var firstButtonSetup = setupButton(buttonsT._1);
      var secondButtonSetupOpt = buttonsT._2.map(setupButton);

      // Close clicks emit the fixed closeAction and are merged with the first button's clicks. A
      // second button's stream is joined below when present.
      var finalObservable = 
        _closeButton.uiClick().map(_ => closeAction).join(firstButtonSetup._2);

      foreach (var button in secondButtonSetupOpt) {
        finalObservable = finalObservable.join(button._2);
      }

      // Recorded after creation so the next call can destroy exactly these instances.
      firstButtonOpt = firstButtonSetup._1.some();
      secondButtonOpt = secondButtonSetupOpt.map(button => button._1);
      return finalObservable;
    }

    public GameObject overlay => _overlay;
    public float animationDuration => _animationDuration;
  }
}
