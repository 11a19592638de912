/*
 * Shows a popup that offers free coins, writes the amount on two coin piles, and reports through a
 * future whether the player chose to watch an ad or closed the popup. Each show call subscribes
 * once to the close button, the back signal pushed by tryClose and the watch-ad button. Completing
 * the future drops both subscriptions.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  public class FreeCoinsPopup : MonoBehaviour, IMB_Start {

    [SerializeField, NotNull] UIClickForwarder _closeButton;
    [SerializeField, NotNull] UIClickForwarder _watchAd;
    [SerializeField, NotNull] public Text _rightPileText;
    [SerializeField, NotNull] public Text _leftPileText;
    public UIClickForwarder closeButton => _closeButton;
    public UIClickForwarder watchAd => _watchAd;
    public Text rightPileText => _rightPileText;
    public Text leftPileText => _leftPileText;

    private readonly Subject<Unit> backClicked = new Subject<Unit>();

    /// <summary>
    /// Apart from show, any click on the close button hides the popup at once.
    /// </summary>
    public void Start() => _closeButton.onClick.subscribe(
      gameObject, _ => gameObject.SetActive(false)
    );

    public Future<PopupResult> show(int coins) {
      var ret = Future<PopupResult>.async(out var promise);
      var coinsText = coins.ToString();
      leftPileText.text = coinsText;
      rightPileText.text = coinsText;
      var closeSub = closeButton.onClick
      .join(backClicked)
      .subscribeForOneEvent(NeverDisposeDisposableTracker.instance, _ => animateClose());
      // This path completes with OkClicked right away, so it settles the future before the close
      // animation tries CloseClicked 0.33 seconds later.
      var watchSub = watchAd.onClick.subscribeForOneEvent(NeverDisposeDisposableTracker.instance, _ => {
        animateClose();
        promise.tryComplete(PopupResult.OkClicked);
      });
      ret.onComplete(_ => {
        watchSub.unsubscribe();
        closeSub.unsubscribe();
      });
      
      gameObject.SetActive(true);
      // From() plays the tween in reverse, so the popup grows from zero to its current scale.
      transform.DOScale(Vector3.zero, .33f).From().Play();
      
      return ret;

      void animateClose() => transform.DOScale(Vector3.zero, .33f).Play().OnComplete(() => {
        gameObject.SetActive(false);
        // Resets the scale to one so that the next show's From() tween grows back to full size.
        transform.localScale = Vector3.one;
        promise.tryComplete(PopupResult.CloseClicked);
      });
    }

    public enum PopupResult : byte {
      CloseClicked,
      OkClicked
    }

    public bool tryClose() {
      // Reports whether the popup was visible. The push only closes it when a show call is
      // listening.
      var wasActive = gameObject.activeSelf;
      backClicked.push(F.unit);
      return wasActive;
    }
  }
}
