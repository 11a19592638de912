using System;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;

namespace Assets.Code.Screens.Coins {
  using com.beltelor.LORVARELLib.Reactive;

  /// <summary>Coins (or any pooled objects) that fly from one place to a target, one after another.</summary>
  public static class CoinTransferAnimation {
    /// <summary>
    /// Takes count objects from the pool at from's position (where it stands at the call) and flies
    /// them to the target, which is read on every frame so that a moving target is still reached.
    /// They leave one after another in the first half of the duration and each flies for half of
    /// it, so the last lands when the duration is over. Each one that lands plays the sound, goes
    /// back to the pool and is told to the returned stream.
    /// </summary>
    public static IObservable<Unit> spawnNewCoins(
      int count, Duration duration, SoundInfo collectSound, Transform from, GameObjectPool<GameObject> pool,
      Fn<Vector3> target
    ) {
      var landed = new Subject<Unit>();
      var flightTime = duration.seconds / 2;
      var parent = from.parent ? from.parent : from;
      var start = from.position;
      for (var i = 0; i < count; i++) {
        var departure = count > 1 ? flightTime * i / (count - 1) : 0;
        ASync.WithDelay(departure, () => fly(start, flightTime, parent, pool, target, () => {
          collectSound.playIfSet();
          landed.push(F.unit);
        }));
      }
      return landed;
    }

    static void fly(
      Vector3 start, float flightTime, Transform parent, GameObjectPool<GameObject> pool, Fn<Vector3> target,
      Action onLanded
    ) {
      var coin = pool.borrow();
      var t = coin.transform;
      t.SetParent(parent, false);
      t.SetAsLastSibling();
      t.localScale = Vector3.one;
      t.position = start;
      var flight = Tweener.tweenFloat(
        0, 1, Eases.quadIn, flightTime, part => { if (t) t.position = Vector3.LerpUnclamped(start, target(), part); }
      ).managed().play();
      flight.onEnd.toFuture().onComplete(_ => {
        if (coin) pool.release(coin);
        onLanded();
      });
    }
  }
}
