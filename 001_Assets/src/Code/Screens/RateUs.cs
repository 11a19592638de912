/*
 * Shows a rate-the-game prompt: a mascot with a small speech bubble that appears once the saved
 * play time reaches a configured delay and the prompt has not yet been completed. The public init
 * overload must receive the configs. onCfgLoad builds the bubbles and wires the tap handler only
 * after the config completes with a non-empty rate link, and show returns early until then. A tap
 * moves the mascot to the big position and starts a chain of dialogs: liking the game leads to a
 * rate question and the store link, disliking it leads to a feedback form. Answering the first
 * question saves completion in player prefs, and closeAction sends dismissals to hide.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Code.Screens;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens
{
  public class RateUs : MonoBehaviour
  {
    [SerializeField] Transform mascotPosSmall;
    [SerializeField] Transform mascotPosBig;
    [SerializeField] RectTransform dialogPosSmall;

    FloatingWindow helloWindow;
    FloatingWindow doYouLikeWindow;

    /// <summary>
    /// Guards show and hide against repeated calls; only finishHide clears it.
    /// </summary>
    bool isActive;
    /// <summary>
    /// inited makes the parameterless init run once; cfgLoaded is set only once a non-empty rate
    /// link has arrived.
    /// </summary>
    bool inited, cfgLoaded;

    LazyVal<DialogFactory> dialogFactory;
    PrefVal<Duration> totalTime;
    /// <summary>
    /// Play time loaded from prefs at init; adding Time.time to it gives the running total.
    /// </summary>
    Duration beginTime;
    Duration rateUsDelay;
    PrefVal<bool> completed;

    const float DELAY_BETWEEN_MASCOT_INFOS = 0.7f;

    string rateUrl;

    Mascot mascot;

    #region Pref keys

    const string TOTAL_TIME = "total-time-v2";
    const string RATE_US_COMPLETED = "rate-us-completed";

    #endregion

    ModalDialog.ButtonAction closeAction;

    public void Start() {
      init();

      // Update play time
      ASync.EveryXSeconds(60, () => {
        // Runs every 60 seconds and stores the running total so play time carries over to later
        // sessions.
        totalTime.value = getTotalPlayTime();
        return true;
      });
    }

    /// <summary>
    /// Example: 3600 s stored at init plus Time.time of 120 gives 3720 s. Time.time counts from app
    /// start, so beginTime is read only once, under the inited guard.
    /// </summary>
    Duration getTotalPlayTime() => beginTime + Duration.fromSeconds(Time.time);

    /// <summary>
    /// Setup called from Start, the public init, show and hide, so whichever runs first loads the
    /// prefs. It uses mascot, so the public overload, which clones the mascot before calling here,
    /// needs to run first.
    /// </summary>
    void init() {
      if (inited) return;
      inited = true;

      closeAction = new ModalDialog.BA_Code(hide);
      totalTime = PrefVal.player.duration(TOTAL_TIME, new Duration(0));
      completed = PrefVal.player.boolean(RATE_US_COMPLETED, false);
      beginTime = totalTime.value;

      mascot.gameObject.setLayerRecursively((int) unity_setting_handles.Layers.UI);
      mascot.setActive(false);
    }

    public void init(
      Future<LORVARELConfig> lorvarelConfig, GameConfigCommon gameConfig, LazyVal<DialogFactory> dialogFactory,
      MascotPrefab mascot
    ) {
      this.dialogFactory = dialogFactory;
      // The clone is parented under the small position.
      this.mascot = mascot.prefab.clone(null, null, mascotPosSmall);
      init();

      lorvarelConfig.onComplete(lorvarelCfg => {
        // An empty link leaves cfgLoaded false, so show does nothing for the rest of the session.
        if (string.IsNullOrEmpty(lorvarelCfg.links.rate)) return;
        rateUrl = lorvarelCfg.links.rate;

        rateUsDelay = gameConfig.rateUs.delayTime;

        // Errors from onCfgLoad are logged and not thrown out of the completion callback.
        foreach (var e in F.doTry(onCfgLoad).exception) Log.d.error(e);
      });
    }

    void onCfgLoad() {
      cfgLoaded = true;

      helloWindow = makeMascotInfoWindow("Hello");
      doYouLikeWindow = makeMascotInfoWindow("Do you like this game?");

      // These receivers let the invisible areas register UI clicks.
      mascotPosSmall.gameObject.EnsureComponent<InvisibleUIClickEventsReceiver>();
      dialogPosSmall.gameObject.EnsureComponent<InvisibleUIClickEventsReceiver>();

      mascotPosSmall.gameObject.uiClick()
        .join(dialogPosSmall.gameObject.uiClick())
        .subscribe(gameObject, _ => {
          // moveMascotToBig hides dialogPosSmall, so only the first tap while the small bubble is up
          // opens the question.
          if (dialogPosSmall.gameObject.activeSelf) {
            moveMascotToBig();
            askDoYouLike();
          }
        });

      // The component stays hidden until show turns it on.
      gameObject.SetActive(false);
    }

    FloatingWindow makeMascotInfoWindow(string text) {
      // Stretches the bubble over dialogPosSmall with anchors 0 to 1 and zero size delta, and
      // leaves it inactive.
      var window = FloatingWindow.a(text, dialogFactory.strict.pool, Vector2.zero);
      var go = window.gameObject;
      var rt = go.GetComponent<RectTransform>();
      rt.SetParent(dialogPosSmall, worldPositionStays: false);
      rt.anchorMin = Vector2.zero;
      rt.anchorMax = Vector2.one;
      rt.anchoredPosition = Vector2.zero;
      rt.sizeDelta = Vector2.zero;
      go.SetActive(false);
      return window;
    }

    void moveMascotToBig() {
      dialogPosSmall.gameObject.SetActive(false);
      // Skips the tween if the mascot is already big, so a later call from sendForm does not
      // replay it.
      if (mascot.transform.parent != mascotPosBig) {
        // Slides 400 units left, reparents while off screen, then slides back to 0 inside the new
        // parent.
        DOTween.
          Sequence().
          Append(mascot.transform.DOLocalMoveX(-400, 0.5f)).
          AppendCallback(() => {
            mascot.transform.SetParent(mascotPosBig, worldPositionStays: false);
            mascot.runMascotAnimation(mascot.movedOutAnimation);
          }).
          Append(mascot.transform.DOLocalMoveX(0, 0.5f)).
          AppendCallback(() => mascot.runMascotAnimation(mascot.movedInAnimation));
      }
    }

    void askDoYouLike() {
      mascot.runMascotAnimation(mascot.talkingAnimation);
      // Yes leads to askWannaRate, No leads to showForm, and back hides.
      dialogFactory.strict.createQuestion(
        text: "Do you like this game?",
        yesButton: new ModalDialog.ButtonData("Yes", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(askWannaRate)),
        noButton: new ModalDialog.ButtonData("No", ModalDialog.ButtonType.NEGATIVE, new ModalDialog.BA_Code(showForm)),
        onBackPressed: closeAction
      );
    }

    void askWannaRate() {
      // Completion is saved as soon as the first question is answered, so the prompt will not open
      // again without forceShow even if the user closes the next dialog.
      dialogCompleted();
      mascot.runMascotAnimation(mascot.jumpingAnimation);
      dialogFactory.strict.createQuestion(
        text: "Do you want to rate this game?",
        yesButton: new ModalDialog.ButtonData("Yes", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(showStore)),
        noButton: new ModalDialog.ButtonData("No", ModalDialog.ButtonType.NEGATIVE, closeAction),
        onBackPressed: closeAction
      );
    }

    void showForm() {
      dialogCompleted();
      mascot.runMascotAnimation(mascot.sadAnimation);
      ModalInputDialog.runInput(
        "Where can we improve?",
        "Write all your thoughts here...",
        F.these(
          new ModalInputDialog.ButtonData(
            new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonType.NEGATIVE),
            _ => closeAction
          ),
          new ModalInputDialog.ButtonData(
            new ModalDialog.ButtonCommonData("Submit", ModalDialog.ButtonType.POSITIVE),
            formText => new ModalDialog.BA_Code(() => sendForm(formText))
          )
        ), dialogFactory.strict.pool, closeAction
      );
    }

    void showStore() {
      Application.OpenURL(rateUrl);
      // One second after the store link is opened, completion is marked and the thanks dialog is
      // shown.
      ASync.WithDelay(
        delay: 1,
        action: showSentRating
      );
    }

    void createThanksDialog() {
      mascot.runMascotAnimation(mascot.thankYouAnimation);
      ModalDialog.run("Thank you!", buttons: new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.POSITIVE, closeAction).thiz().t<ModalDialog.ButtonData>(), pool: dialogFactory.strict.pool, closeAction: closeAction);
    }

    void sendForm(string text) {
      moveMascotToBig();
      dialogCompleted();

      // Whitespace-only feedback is not sent, but the thanks dialog still appears.
      text = text.Trim();
      if (text.Length > 0) {
        var form = new WWWForm();
        form.AddField("auth_key", "FEEDBACK_AUTH_KEY_PLACEHOLDER");
        form.AddField("client_id", ObroViaAnalytics.clientId.value);
        form.AddField("data", $"[{LORVARELSettings.appName}] {text}");
        // The request is started and its response is not checked.
        new WWW("http://feedback.example:9000/feedback/create", form).forSideEffects();
      }

      createThanksDialog();
    }

    void showSentRating() {
      dialogCompleted();
      createThanksDialog();
    }

    void dialogCompleted() => completed.value = true;

    #region Show/Hide

    /// <summary>
    /// The checks run in order: config loaded, not already active, then, unless forceShow is set,
    /// enough play time and not yet completed.
    /// </summary>
    public void show(bool forceShow = false) {
      try {
        init();

        if (!cfgLoaded) {
          if (Log.d.isDebug())
          Log.d.debug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
            "returning because config is not loaded yet.");
          return;
        }
        if (isActive) {
          if (Log.d.isDebug())
          Log.d.debug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
            "returning because it is already active.");
          return;
        }
        if (!forceShow) {
          // Example: a 10-minute delay and 9 minutes played means an early return. forceShow skips
          // only this check and the completed check.
          if (getTotalPlayTime() < rateUsDelay) return;
          if (completed.value) return;
        }

        isActive = true;
        gameObject.SetActive(true);

        // Resets the mascot to the small spot, because an earlier run may have left it under
        // mascotPosBig.
        mascot.transform.localPosition = Vector3.zero;
        mascot.transform.SetParent(mascotPosSmall, worldPositionStays: false);
        mascot.setActive(true);
        dialogPosSmall.gameObject.SetActive(true);
        helloWindow.gameObject.SetActive(true);
        doYouLikeWindow.gameObject.SetActive(false);

        animateIn();
      } catch (Exception e) {
        // Hiding after a failure stops a half-built prompt from staying on screen with isActive
        // set.
        Log.d.error(e);
        hide();
      }
    }

    /// <summary>
    /// The mascot slides in from -300. The bubble then bounces in showing the hello text, and after
    /// 0.7 s it swaps to the question bubble and bounces in again.
    /// </summary>
    void animateIn() {
      dialogPosSmall.transform.localScale = Vector3.zero;

      DOTween.Sequence()
        .Append(mascot.transform.DOLocalMoveX(-300, 0.3f).From())
        .Append(dialogPosSmall.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce))
        .AppendInterval(DELAY_BETWEEN_MASCOT_INFOS)
        .AppendCallback(() => {
          helloWindow.gameObject.SetActive(false);
          doYouLikeWindow.gameObject.SetActive(true);
          dialogPosSmall.transform.localScale = Vector3.zero;
        })
        .Append(DOTween.
          To(() => Vector3.zero, v => dialogPosSmall.transform.localScale = v, Vector3.one, 0.5f).
          SetEase(Ease.OutBounce)
        );
    }

    public void hide() {
      try {
        init();

        if (!isActive) return;

        // A big mascot slides out before finishHide, so isActive stays true during the slide and
        // show returns early until it ends.
        if (mascot.transform.parent == mascotPosBig) {
          mascot.transform.DOLocalMoveX(-400, 0.5f).OnComplete(finishHide);
        }
        else {
          finishHide();
        }
      } catch (Exception e) {
        Log.d.error(e);
      }
    }

    void finishHide() {
      isActive = false;
      mascot.setActive(false);
      helloWindow.gameObject.SetActive(false);
      doYouLikeWindow.gameObject.SetActive(false);
      dialogPosSmall.gameObject.SetActive(false);

      gameObject.SetActive(false);
    }

    #endregion
  }
}
