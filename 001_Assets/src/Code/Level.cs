using Assets.Code.Cars;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The root of a level's scene: where the car starts and the finish it drives to. A level ends
  /// once: won when, after its start, a car reaches the finish; lost when the play screen says so.
  /// </summary>
  public class Level : MonoBehaviour {
    public enum Result : byte { Won, Lost }

    [SerializeField, NotNull] Transform _carSpawnPoint;
    [SerializeField, NotNull] BoxCollider2D _finish;

    readonly Promise<Result> resultP;
    public readonly Future<Result> result;

    public Transform carSpawnPoint => _carSpawnPoint;
    public uint levelNumber { get; private set; }

    public Level() => result = Future<Result>.async(out resultP);

    /// <summary>The level's parts that wait for the load set themselves up.</summary>
    public void load(uint levelNumber) {
      this.levelNumber = levelNumber;
      foreach (var onLoad in GetComponentsInChildren<IOnLevelLoad>(includeInactive: true)) onLoad.run();
    }

    public void start() {
      // Cars drive through the finish, which only tells of them.
      _finish.isTrigger = true;
      _finish.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
        .filter(collider => collider.GetComponentInParent<BaseCar>())
        .subscribeForOneEvent(gameObject.asDisposableTracker(), _ => resultP.tryComplete(Result.Won));
    }

    public void lose() => resultP.tryComplete(Result.Lost);

    public void carRevived() {
      foreach (var onRevive in GetComponentsInChildren<IOnCarRevive>(includeInactive: true)) onRevive.onRevive();
    }
  }
}
