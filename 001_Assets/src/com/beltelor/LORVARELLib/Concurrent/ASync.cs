/*
 * Runs coroutines, delayed, per-frame and periodic callbacks on Unity's main loop, and carries
 * actions from other threads onto the main thread. When no behaviour is passed, a helper game
 * object hosts the coroutine; it is made on first need and kept across scene loads. Each helper's
 * Update drains the queue that OnMainThread fills. Every coroutine started here is wrapped in a
 * UnityCoroutine, which records when it ends and can be stopped once. toFuture links a coroutine
 * to a Future that completes when the coroutine has run to its end.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public enum TimeScale : byte { Unity, Unscaled, Realtime, FixedUnity }

  public static class TimeScaleExts {
    /// <summary>
    /// The default branch covers TimeScale.Unity, which is Unity's scaled game time; FixedUnity
    /// reads Time.fixedTime, which advances by whole fixed steps.
    /// </summary>
    public static float now(this TimeScale ts) {
      switch (ts) {
        case TimeScale.Unscaled: return Time.unscaledTime;
        case TimeScale.Realtime: return Time.realtimeSinceStartup;
        case TimeScale.FixedUnity: return Time.fixedTime;
        default: return Time.time;
      }
    }
  }

  /// <summary>A running coroutine; disposing it stops it.</summary>
  public interface Coroutine : IDisposable {
    bool finished { get; }
    void stop();
  }

  public sealed class UnityCoroutine : Coroutine {
    readonly MonoBehaviour behaviour;
    readonly UnityEngine.Coroutine coroutine;
    public bool finished { get; private set; }

    public UnityCoroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      this.behaviour = behaviour;
      coroutine = behaviour.StartCoroutine(run(enumerator));
    }

    /// <summary>
    /// Yielding the IEnumerator makes Unity run it as a nested coroutine to its end, and only then
    /// is finished set.
    /// </summary>
    IEnumerator run(IEnumerator enumerator) {
      yield return enumerator;
      finished = true;
    }

    public void stop() {
      if (finished) return;
      // finished is set before stopping, so a second stop or Dispose returns at once.
      finished = true;
      // The Unity null check skips StopCoroutine when the hosting behaviour has been destroyed.
      if (behaviour) behaviour.StopCoroutine(coroutine);
    }

    public void Dispose() => stop();
  }

  /// <summary>Waits this many seconds of unscaled time.</summary>
  public sealed class WaitForSecondsUnscaled : CustomYieldInstruction {
    readonly float until;
    /// <summary>
    /// The deadline is fixed when the instruction is constructed, not when it is yielded, so any
    /// time between the two counts towards the wait.
    /// </summary>
    public WaitForSecondsUnscaled(float seconds) { until = Time.unscaledTime + seconds; }
    public WaitForSecondsUnscaled(Duration duration) : this(duration.seconds) {}
    public override bool keepWaiting => Time.unscaledTime < until;
  }

  /// <summary>Runs coroutines and timed actions on a game object that lives for the whole game.</summary>
  public static class ASync {
    static MonoBehaviour _behaviour;
    // The library is first used from Unity's main thread.
    static readonly int mainThreadId = Thread.CurrentThread.ManagedThreadId;
    /// <summary>
    /// A concurrent queue, so that any thread can enqueue while the main thread dequeues.
    /// </summary>
    static readonly ConcurrentQueue<Act> mainThreadActions = new ConcurrentQueue<Act>();

    static MonoBehaviour coroutineHelper {
      get {
        // Unity's null check, so a destroyed helper is replaced by a new one on the next access.
        if (!_behaviour) {
          var go = new GameObject("ASync helper");
          // Keeps the helper, and the coroutines it hosts, alive through scene loads.
          UnityEngine.Object.DontDestroyOnLoad(go);
          _behaviour = go.AddComponent<ASyncHelperBehaviour>();
        }
        return _behaviour;
      }
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine) => new UnityCoroutine(coroutineHelper, coroutine);

    /// <summary>Runs the action after delay seconds.</summary>
    public static Coroutine WithDelay(float delay, Action action, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity) =>
      new UnityCoroutine(behaviour ? behaviour : coroutineHelper, withDelay(delay, action, timeScale));

    public static Coroutine WithDelay(Duration delay, Action action, MonoBehaviour behaviour = null, TimeScale timeScale = TimeScale.Unity) =>
      WithDelay(delay.seconds, action, behaviour, timeScale);

    static IEnumerator withDelay(float seconds, Action action, TimeScale timeScale) {
      // The deadline is taken when the coroutine first runs. Example: a delay of 2 starting at
      // time 10 runs the action on the first frame whose clock reads 12 or more; a delay of 0 or
      // less runs it without waiting a frame.
      var until = timeScale.now() + seconds;
      while (timeScale.now() < until) yield return null;
      action();
    }

    public static Coroutine NextFrame(Act action) => StartCoroutine(nextFrame(action));

    static IEnumerator nextFrame(Act action) {
      // Yields once, so the action runs on the frame after the call rather than during it.
      yield return null;
      action();
    }

    /// <summary>Calls f every frame, from the next one, while it returns true.</summary>
    public static Coroutine EveryFrame(Fn<bool> f) => EveryFrame(coroutineHelper, f);
    public static Coroutine EveryFrame(GameObject go, Fn<bool> f) => EveryFrame(go.GetComponent<MonoBehaviour>() ?? go.AddComponent<ASyncHelperBehaviour>(), f);
    public static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) => new UnityCoroutine(behaviour, everyFrame(f));

    static IEnumerator everyFrame(Fn<bool> f) {
      while (true) {
        // The yield comes before the call, so f first runs on the next frame, and the loop ends on
        // the first false.
        yield return null;
        if (!f()) yield break;
      }
    }

    /// <summary>Calls f every so many seconds while it returns true.</summary>
    public static Coroutine EveryXSeconds(float seconds, Fn<bool> f) => EveryXSeconds(seconds, coroutineHelper, f);
    public static Coroutine EveryXSeconds(float seconds, MonoBehaviour behaviour, Fn<bool> f) =>
      new UnityCoroutine(behaviour, everyXSeconds(seconds, f));

    static IEnumerator everyXSeconds(float seconds, Fn<bool> f) {
      while (true) {
        // WaitForSeconds counts scaled time, so a time scale of 0 holds the loop; f first runs one
        // interval after the start.
        yield return new WaitForSeconds(seconds);
        if (!f()) yield break;
      }
    }

    /// <summary>
    /// Runs the action on Unity's main thread: now when called there (unless runNowIfOnMainThread
    /// is false), else on the next frame.
    /// </summary>
    public static void OnMainThread(Act action, bool runNowIfOnMainThread = true) {
      // On the main thread the action runs synchronously; otherwise, and also when
      // runNowIfOnMainThread is false, it is queued for the next helper Update.
      if (runNowIfOnMainThread && Thread.CurrentThread.ManagedThreadId == mainThreadId) action();
      else mainThreadActions.Enqueue(action);
    }

    /// <summary>
    /// Loops until the queue is empty, so actions queued by a running action also run in this same
    /// pass.
    /// </summary>
    internal static void runMainThreadActions() {
      while (mainThreadActions.TryDequeue(out var action)) action();
    }

    public static Future<Unit> toFuture(IEnumerator enumerator) => Future<Unit>.async(p =>
      StartCoroutine(complete(enumerator, p))
    );

    /// <summary>
    /// The promise completes only after the nested coroutine ends; if the coroutine is stopped
    /// first, the future stays uncompleted.
    /// </summary>
    static IEnumerator complete(IEnumerator enumerator, Promise<Unit> p) {
      yield return enumerator;
      p.complete(F.unit);
    }
  }

  sealed class ASyncHelperBehaviour : MonoBehaviour {
    /// <summary>
    /// Each frame, this drains every action queued by OnMainThread.
    /// </summary>
    internal void Update() => ASync.runMainThreadActions();
  }
}
