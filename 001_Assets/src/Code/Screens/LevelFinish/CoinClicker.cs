/*
 * Runs a coin-collecting minigame. Coins are spawned around configured points and each loops along
 * a shared DOTween path from a random starting waypoint. A click makes a coin explode and play a
 * sound, and it is destroyed once its shrink tween ends, which also raises the reactive click
 * counter. Reaching the target count, clicking next, or a back press through handleBack all end
 * the round the same way: call onDone, dispose every tracked subscription, and destroy the coins
 * still on screen.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Random = System.Random;
using Audio = UnityEngine.AudioClip;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinClicker : MonoBehaviour {
    
    [SerializeField, NotNull]
    CoinToClick coinToClickPrefab;
    
    [SerializeField, NotNull]
    Transform coinLayer;
    
    [SerializeField, NonEmpty]
    List<Vector3> spawnPoints = null;
    
    [SerializeField, NotNull]
    DOTweenPath path;
    
    [SerializeField, FormerlySerializedAs("next")]
    UIClickForwarder _next;
    public UIClickForwarder next { get { return _next; } }

    [SerializeField]
    int range = 100;

    [SerializeField]
    Audio coinCollectSound;
    /// <summary>
    /// Holds every subscription made by spawnCoinsToClick, so one Dispose cuts the three
    /// end-of-round handlers and all pending coin clicks at once.
    /// </summary>
    readonly DisposableTracker tracker = new DisposableTracker();
    /// <summary>
    /// Coins still on screen: a clicked coin removes itself after shrinking, and cleanup destroys
    /// whatever is left.
    /// </summary>
    readonly List<CoinToClick> coinObjects = new List<CoinToClick>();
    readonly RxRef<int> _coinsClicked = new RxRef<int>(0);
    public IRxVal<int> coinsClicked { get { return _coinsClicked; } }
    readonly Random randomNumberGenerator = new Random();
    readonly Subject<Unit> backClicked = new Subject<Unit>();
    
    /// <summary>
    /// Spawns count coins and calls onDone once coinsToCollect are collected, next is clicked or back
    /// is handled; each path then disposes every subscription and destroys the remaining coins.
    /// </summary>
    public void spawnCoinsToClick(
      int count, Sprite sprite, int coinsToCollect, Action onDone
    ) {
      // The counter only ever increments from its current value, so a leftover count from an
      // earlier round would reach coinsToCollect too early.
      _coinsClicked.value = 0;
      coinsClicked.subscribe(tracker, clickedCount => {
        if (clickedCount >= coinsToCollect) {
          onDone();
          cleanUpUnclickedCoins();
        }
      });
      next.onClick.subscribe(tracker, _ => {
        onDone();
        cleanUpUnclickedCoins();
      });
      backClicked.subscribe(tracker, _ => {
        onDone();
        cleanUpUnclickedCoins();
      });
      // Copied once; every coin follows the same path shape and differs only in which waypoint it
      // starts from.
      var waypoints = path.wps.ToArray();
      for (var i = 0; i < count; i++) {
        var point = spawnPoints[i % spawnPoints.Count];
        var coin = Instantiate(coinToClickPrefab);
        coin.transform.SetParent(coinLayer);
        coin.setCoinSprite(sprite);
        coin.reset();
        coin.waitToBeClicked();
        coin.transform.localPosition =
          new Vector3(
            point.x + randomNumberGenerator.Next(-range, range+1),
            point.y + randomNumberGenerator.Next(-range, range+1),
            0
          );
        // Only the first click on a coin is handled, and the subscription lives in tracker so
        // ending the round cancels clicks not yet made.
        coin.gameObject.uiClick().subscribeForOneEvent(tracker, _ => {
          coin.explode();
          AudioPlayer.play(coinCollectSound);
          // The counter is raised only when the 0.1s shrink finishes, one second after the click,
          // so the completion check follows the coin's animation.
          ASync.WithDelay(1f, () => {
            coin.transform.DOScale(new Vector3(0, 0, 0), 0.1f)
              .Play()
              .OnComplete(() => {
                _coinsClicked.value++;
                coin.transform.localScale = Vector3.one;
                coinObjects.Remove(coin);
                UnityEngine.Object.Destroy(coin.gameObject);
              });
          }, coin);
        });
        // Start index is drawn from 0 to waypoints.Length - 1.
        addPath(waypoints, randomNumberGenerator.Next(waypoints.Length), coin);
        coinObjects.Add(coin);
      }
    }

    private static void addPath(
      Vector3[] pathVectors, int pushVectorBy, CoinToClick coin
    ) {
      // The coin is placed on the first rotated point so the tween starts there; one loop takes 5
      // seconds and restarts forever on a closed Catmull-Rom path without rotating the coin.
      var pathCoordinates = shiftVector(pathVectors, pushVectorBy);
      coin.forMovingLocally.localPosition = pathCoordinates[0];
      var tween = coin.forMovingLocally.DOLocalPath(
        pathCoordinates, 5f, PathType.CatmullRom, PathMode.Full3D
      ).SetLoops(-1, LoopType.Restart)
        .SetUpdate(UpdateType.Normal).SetEase(Ease.Linear);
      tween.plugOptions.isClosedPath = true;
      tween.plugOptions.orientType = OrientType.None;
      tween.Play();
    }

    /// <summary>
    /// Rotates the array left by the given amount, e.g. [A,B,C,D] shifted by 1 gives [B,C,D,A].
    /// </summary>
    private static Vector3[] shiftVector(Vector3[] pathToTranslate, int by) {
      var newVector = new Vector3[pathToTranslate.Length];
      for (var i = 0; i < pathToTranslate.Length; i++) {
        newVector[i] = pathToTranslate[(i + by) % pathToTranslate.Length];
      }

      return newVector;
    }
    
    /// <summary>
    /// Disposing the tracker first unsubscribes all three end-of-round handlers, so onDone runs
    /// only once per spawnCoinsToClick call.
    /// </summary>
    private void cleanUpUnclickedCoins() {
      tracker.Dispose();
      foreach (var coin in coinObjects) {
        UnityEngine.Object.Destroy(coin.gameObject);  
      }
      coinObjects.Clear();
    }

    /// <summary>
    /// Checks activeSelf rather than activeInHierarchy; returning false tells the caller the back
    /// press was not used here.
    /// </summary>
    public bool handleBack() {
      if (gameObject.activeSelf) {
        backClicked.push(F.unit);
        return true;
      }

      return false;
    }
  }
}
