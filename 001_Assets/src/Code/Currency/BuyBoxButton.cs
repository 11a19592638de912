using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// The button to the surprise boxes, with how many boxes the player can open: the free ones and
  /// the ones that the coins buy.
  /// </summary>
  public class BuyBoxButton : MonoBehaviour {
    [SerializeField, NotNull] Text _boxCount;

    public class Init {
      public readonly BuyBoxButton backing;
      /// <summary>Whether the button is shown; it starts hidden.</summary>
      public readonly IRxRef<bool> isActive = RxRef.a(false);

      public Transform transform => backing.transform;

      public Init(BuyBoxButton backing, IRxVal<int> coins, int boxPrice, IRxVal<int> freeBoxes) {
        this.backing = backing;
        isActive.subscribe(backing.gameObject, backing.gameObject.SetActive);
        coins
          .zip(freeBoxes, (coinCount, free) => free + (boxPrice > 0 ? coinCount / boxPrice : 0))
          .subscribe(backing.gameObject, count => backing._boxCount.text = count.ToString());
      }
    }
  }
}
