using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  /// <summary>
  /// A world's button on the world select screen: its number, its name, how many of its levels are
  /// done, and a lock while it is locked. A tap anywhere on it clicks it.
  /// </summary>
  public class WorldButton : MonoBehaviour {
    [SerializeField, NotNull] Text _number;
    [SerializeField, NotNull] Text _name;
    [SerializeField, NotNull] Text _levelsCompleted;
    [SerializeField, NotNull] GameObject _locked;
    [SerializeField, NotNull] GameObject _unlockedForLimitedTime;

    public class Init {
      readonly WorldButton backing;
      readonly WorldModel world;

      public IObservable<Unit> onClick => backing.uiClick();

      public Init(WorldButton backing, WorldModel world, int number, CarMaterialFactory carMaterialFactory) {
        this.backing = backing;
        this.world = world;
        backing._number.text = number.ToString();
        backing._name.text = world.binding.worldName;
        world.levelsCompleted.subscribe(backing.gameObject, done =>
          backing._levelsCompleted.text = $"{done}/{world.binding.numberOfLevels}"
        );
        refreshGameObjects();
      }

      /// <summary>Shows the lock while the world is locked, and the timed unlock's mark while one lasts.</summary>
      public void refreshGameObjects() {
        backing._locked.SetActive(!world.isUnlocked);
        backing._unlockedForLimitedTime.SetActive(world.unlockedUntil.isSome);
      }

      /// <summary>Hops the transform up and back down, over and over.</summary>
      public static Tweener createWorldBounceAnimation(Transform transform) =>
        transform.DOLocalMoveY(transform.localPosition.y + 20, 0.4f)
          .SetEase(Ease.OutQuad)
          .SetLoops(-1, LoopType.Yoyo);
    }
  }
}
