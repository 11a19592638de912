// The player loop of the Unity stand-in. Unity runs frames by itself; here the Player (and tests)
// call runFrame. Each frame advances Time by a fixed step, then: Start for new behaviours,
// FixedUpdate, Update, coroutines, LateUpdate, Invoke calls, and the destroys that are due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public static class PlayerLoop {
    /// <summary>
    /// Every frame advances time by exactly this step, whatever real time has passed; Unity
    /// measures each frame's deltaTime from the clock.
    /// </summary>
    public const float frameStep = 1f / 30;

    static readonly List<Behaviour> behaviours = new List<Behaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
    static readonly List<Invocation> invocations = new List<Invocation>();
    /// <summary>Run once a frame after LateUpdate: DOTween's tweens, pending scene loads.</summary>
    internal static event Action afterLateUpdate;
    internal static bool quitRequested;

    class Invocation {
      public MonoBehaviour target;
      public string method;
      public float at, repeat;
    }

    internal static void register(Behaviour b) => behaviours.Add(b);
    internal static void unregister(Behaviour b) => behaviours.Remove(b);

    public static void runFrames(int count) {
      for (var i = 0; i < count; i++) runFrame();
    }

    /// <summary>Runs frames until this much game time has passed.</summary>
    public static void runFor(float seconds) => runFrames(Math.Max(1, (int) Math.Ceiling(seconds / frameStep)));

    public static void runFrame() {
      Time.frameCount++;
      Time.unscaledDeltaTime = frameStep;
      Time.unscaledTime += frameStep;
      // This moves by the same fixed step, whereas Unity's realtimeSinceStartup follows the wall
      // clock and ignores frames.
      Time.realtimeSinceStartup += frameStep;
      Time.deltaTime = frameStep * Time.timeScale;
      Time.time += Time.deltaTime;
      Time.timeSinceLevelLoad += Time.deltaTime;

      foreach (var b in behaviours.ToList())
        if (b.isActiveAndEnabled && !b.started && !b.destroyed) {
          b.started = true;
          Lifecycle.call(b, "Start");
        }
      // FixedUpdate runs exactly once a frame here, and fixedDeltaTime is not read; Unity runs it
      // zero or more times a frame so that physics keeps pace with fixedDeltaTime.
      send("FixedUpdate");
      send("Update");
      foreach (var c in coroutines.ToList()) {
        if (c.done || (c.canResume != null && !c.canResume())) continue;
        advance(c);
      }
      coroutines.RemoveAll(c => c.done);
      send("LateUpdate");
      afterLateUpdate?.Invoke();
      runInvocations();

      foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) {
        destroys.Remove(d);
        Object.DestroyImmediate(d.obj);
      }
    }

    static void send(string message) {
      foreach (var b in behaviours.ToList())
        if (b.started && b.isActiveAndEnabled && !b.destroyed && Lifecycle.has(b, message)) Lifecycle.call(b, message);
    }

    internal static void scheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

    internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
      var c = new Coroutine(owner, routine);
      advance(c);
      if (!c.done) coroutines.Add(c);
      return c;
    }

    /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
    static void advance(Coroutine c) {
      c.canResume = null;
      while (c.stack.Count > 0 && !c.done) {
        var top = c.stack.Peek();
        bool moved;
        try { moved = top.MoveNext(); }
        catch (Exception e) {
          Debug.LogException(e);
          c.done = true;
          return;
        }
        if (!moved) {
          c.stack.Pop();
          continue;
        }
        var frame = Time.frameCount;
        switch (top.Current) {
          case WaitForSeconds ws: {
            var until = Time.time + ws.seconds;
            c.canResume = () => Time.time >= until;
            return;
          }
          case CustomYieldInstruction cyi:
            c.canResume = () => !cyi.keepWaiting;
            return;
          case Coroutine other:
            c.canResume = () => other.done;
            return;
          case AsyncOperation op:
            c.canResume = () => op.isDone;
            return;
          case IEnumerator nested:
            c.stack.Push(nested);
            continue;
          default:
            c.canResume = () => Time.frameCount > frame;
            return;
        }
      }
      c.done = true;
    }

    internal static void stopCoroutine(Coroutine c) {
      if (c == null) return;
      c.done = true;
      coroutines.Remove(c);
    }

    internal static void stopCoroutine(MonoBehaviour owner, IEnumerator routine) {
      foreach (var c in coroutines.Where(c => c.owner == owner && c.routine == routine).ToList()) stopCoroutine(c);
    }

    internal static void stopCoroutines(MonoBehaviour owner) {
      foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) stopCoroutine(c);
    }

    internal static void invoke(MonoBehaviour target, string method, float time, float repeat) =>
      invocations.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });

    internal static void cancelInvoke(MonoBehaviour target, string method) =>
      invocations.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));

    static void runInvocations() {
      foreach (var i in invocations.Where(i => i.at <= Time.time).ToList()) {
        if (!i.target) {
          invocations.Remove(i);
          continue;
        }
        if (i.target.isActiveAndEnabled) Lifecycle.call(i.target, i.method);
        if (i.repeat > 0) i.at += i.repeat;
        else invocations.Remove(i);
      }
    }

    /// <summary>Forgets every object, scene, coroutine, preference and the time, and seeds Random the same each time: a fresh start.</summary>
    public static void reset() {
      foreach (var root in SceneManagement.SceneManager.allRootObjects().ToList()) Object.DestroyImmediate(root);
      behaviours.Clear();
      coroutines.Clear();
      destroys.Clear();
      invocations.Clear();
      quitRequested = false;
      Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
      Time.frameCount = 0;
      Time.timeScale = 1;
      Random.InitState(0);
      SceneManagement.SceneManager.reset();
      PlayerPrefs.DeleteAll();
      resetHooks?.Invoke();
    }

    /// <summary>Other stand-ins (DOTween, ...) clear their own state here.</summary>
    internal static event Action resetHooks;
  }
}
