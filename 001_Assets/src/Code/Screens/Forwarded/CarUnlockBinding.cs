using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// The last page of the car select screen: the next car to unlock, its price in coins, a button
  /// that buys it and one that unlocks it for a rewarded video, and a finger that points at them.
  /// </summary>
  public class CarUnlockBinding : MonoBehaviour {
    [SerializeField, NotNull] CarSpritesDisplay _nextUnlockableCar;
    [SerializeField, NotNull] Text _price;
    [SerializeField, NotNull] UIClickForwarder _unlockWithCoins;
    [SerializeField, NotNull] ToggleBinding _unlockWithAd;
    [SerializeField, NotNull] GameObject _fingerAnimations;

    public class Init {
      public readonly CarUnlockBinding backing;
      /// <summary>A tap on either way to unlock.</summary>
      public readonly IObservable<Unit> unlockClicked;

      public Init(CarUnlockBinding backing) {
        this.backing = backing;
        unlockClicked = unlockWithCoins.join(unlockWithAd.uiClick);
        setActiveFingerAnimations(false);
      }

      public CarSpritesDisplay nextUnlockableCar => backing._nextUnlockableCar;
      public Text price => backing._price;
      public IObservable<Unit> unlockWithCoins => backing._unlockWithCoins.onClick;
      public ToggleBinding unlockWithAd => backing._unlockWithAd;

      public void setActiveFingerAnimations(bool active) => backing._fingerAnimations.SetActive(active);
    }
  }
}
