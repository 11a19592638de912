// Stand-in for Unity's coroutines and yield instructions. PlayerLoop.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class YieldInstruction {}

  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal Func<bool> canResume;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
      this.owner = owner;
      this.routine = routine;
      stack.Push(routine);
    }
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForEndOfFrame : YieldInstruction {}
  public sealed class WaitForFixedUpdate : YieldInstruction {}

  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() {}
  }

  public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
    readonly float until;
    public float waitTime { get; set; }
    public WaitForSecondsRealtime(float time) {
      waitTime = time;
      // The deadline is fixed here, so setting waitTime later has no effect; Unity sets the
      // deadline at the first check, from waitTime.
      until = Time.realtimeSinceStartup + time;
    }
    public override bool keepWaiting => Time.realtimeSinceStartup < until;
  }

  public sealed class WaitUntil : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
  }

  public sealed class WaitWhile : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
  }

  public class AsyncOperation : YieldInstruction {
    bool _isDone;
    public bool isDone => _isDone;
    public float progress { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
    public int priority { get; set; }
    /// <summary>
    /// A handler added after completion is never called here; Unity calls it at once.
    /// </summary>
    public event Action<AsyncOperation> completed;

    internal void complete() {
      if (_isDone) return;
      progress = 1;
      _isDone = true;
      completed?.Invoke(this);
    }
  }
}
