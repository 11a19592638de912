using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens.Lottery {
  /// <summary>
  /// Where the player opens the surprise boxes: a box gives one of the cars still locked in the
  /// unlocked worlds, picked at random, for good. With no box left, the open button shows the offer
  /// of a box for coins; with no car left to win, no box is opened.
  /// </summary>
  public class LotteryScreen : MonoBehaviour {
    [SerializeField, NotNull] Text _boxCount;
    [SerializeField, NotNull] UIClickForwarder _openButton;
    [SerializeField, NotNull] Text _prize;
    [SerializeField, NotNull] UIClickForwarder _closeButton;

    public class Init {
      /// <summary>Whether the screen is shown; it starts hidden and its close button hides it.</summary>
      public readonly IRxRef<bool> isActive = RxRef.a(false);

      public Init(
        LotteryScreen backing, GameFreeBoxesModel boxes, ImmutableArray<WorldModel> worlds, BuyBoxScreen.Init buyBox
      ) {
        isActive.subscribe(backing.gameObject, active => {
          backing.gameObject.SetActive(active);
          if (!active) buyBox.isActive.value = false;
        });
        boxes.rxBoxes.subscribe(backing.gameObject, count => backing._boxCount.text = count.ToString());
        backing._prize.text = "";
        backing._openButton.onClick.subscribe(backing.gameObject, _ => {
          var lockedCars = worlds
            .Where(world => world.isUnlocked)
            .SelectMany(world => world.carsSkinModelsWithoutDefaultCars)
            .Where(car => !car.isUnlocked.value)
            .Distinct()
            .ToArray();
          if (lockedCars.Length == 0) {
            backing._prize.text = "You have all the cars!";
            return;
          }
          if (boxes.savedBoxes <= 0) {
            buyBox.isActive.value = true;
            return;
          }
          boxes.savedBoxes -= 1;
          boxes.viewBoxes -= 1;
          var car = lockedCars[Random.Range(0, lockedCars.Length)];
          car.unlockPermanently();
          CurrencyModel.saveOnDisk();
          backing._prize.text = car.binding.name;
        });
        backing._closeButton.onClick.subscribe(backing.gameObject, _ => isActive.value = false);
      }
    }
  }
}
