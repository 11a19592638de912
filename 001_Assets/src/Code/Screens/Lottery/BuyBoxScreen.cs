using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Lottery {
  /// <summary>
  /// The offer of a surprise box for coins: the box's price and a buy button, which works while the
  /// player's coins are enough; a bought box goes to the player's boxes.
  /// </summary>
  public class BuyBoxScreen : MonoBehaviour {
    [SerializeField, NotNull] Text _price;
    [SerializeField, NotNull] UIClickForwarder _buyButton;
    [SerializeField, NotNull] ToggleBinding _buyButtonToggle;
    [SerializeField, NotNull] UIClickForwarder _closeButton;

    public class Init {
      /// <summary>Whether the offer is shown; it starts hidden, and buying or closing hides it.</summary>
      public readonly IRxRef<bool> isActive = RxRef.a(false);

      public Init(BuyBoxScreen backing, GameCoinsModel coins, int boxPrice, GameFreeBoxesModel boxes) {
        isActive.subscribe(backing.gameObject, backing.gameObject.SetActive);
        backing._price.text = boxPrice.ToString();
        coins.savedRx.subscribe(backing.gameObject, saved => backing._buyButtonToggle.setEnabled(saved >= boxPrice));
        backing._buyButton.onClick.subscribe(backing.gameObject, _ => {
          if (coins.savedValue < boxPrice) return;
          coins.value -= boxPrice;
          boxes.savedBoxes += 1;
          boxes.viewBoxes += 1;
          CurrencyModel.saveOnDisk();
          isActive.value = false;
        });
        backing._closeButton.onClick.subscribe(backing.gameObject, _ => isActive.value = false);
      }
    }
  }
}
