/*
 * Base for extra-level buttons: a prefab's create builds an Init bound to a backing instance, and
 * each subclass's Init wires that instance's visuals to panel refreshes and the level's unlock
 * flag. Serializable tag-prefab and optional-prefab wrappers let scenes reference such a prefab.
 */
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Code.Screens.ScreenElements {
  [System.Serializable]
  public abstract class ExtraLevelButtonBase : MonoBehaviour {
    [SerializeField, NotNull] protected UIClickForwarder _clickZone;

    /// <summary>
    /// Subclasses cast backing to their own type, so backing must match the concrete type of the
    /// instance create is called on, or the cast throws.
    /// </summary>
    public abstract Init create(
      ExtraLevelButtonBase backing, IDisposableTracker tracker, IObservable<Unit> panelWasRefreshed,
      IRxVal<bool> levelIsUnlocked, Assets.Code.Models.ExtraLevelId extraLevelId, Assets.Code.WorldId worldId
    );

    public abstract class Init {
      public readonly ExtraLevelButtonBase backing;
      /// <summary>
      /// Reads the backing's click forwarder on each access, so it always reflects the backing
      /// passed in, not the instance create was called on.
      /// </summary>
      public IObservable<Unit> onClick => backing._clickZone.onClick;
      public readonly IRxVal<bool> levelIsUnlocked;

      /// <summary>
      /// The base stores only backing and the unlock flag; the other arguments are there for
      /// subclasses.
      /// </summary>
      protected Init(
        ExtraLevelButtonBase backing, IDisposableTracker tracker, IObservable<Unit> panelWasRefreshed,
        IRxVal<bool> levelIsUnlocked, Assets.Code.Models.ExtraLevelId extraLevelId, Assets.Code.WorldId worldId
      ) {
        this.backing = backing;
        this.levelIsUnlocked = levelIsUnlocked;
      }
    }
  }

  [System.Serializable]
  public class ExtraLevelButtonPrefab : TagPrefab<ExtraLevelButtonBase> {}

  [System.Serializable]
  public class ExtraLevelButtonPrefabOption : UnityOption<ExtraLevelButtonPrefab> {}
}
