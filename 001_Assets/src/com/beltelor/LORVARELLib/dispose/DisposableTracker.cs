using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.dispose {
  /// <summary>Keeps disposables so that they can be disposed together.</summary>
  /// <summary>Keeps disposables; disposing the tracker disposes what it keeps now.</summary>
  public interface IDisposableTracker : IDisposable {
    void track(IDisposable a);
    int trackedCount { get; }
  }

  public sealed class DisposableTracker : IDisposableTracker, IDisposable {
    readonly List<IDisposable> list = new List<IDisposable>();

    public int trackedCount => list.Count;

    public void track(IDisposable a) => list.Add(a);

    /// <summary>Disposes what is tracked now; the tracker can be used again afterwards.</summary>
    public void Dispose() {
      var copy = list.ToArray();
      list.Clear();
      foreach (var a in copy) a.Dispose();
    }
  }

  /// <summary>A tracker that never disposes: what it is given lives until disposed by hand.</summary>
  public sealed class NeverDisposeDisposableTracker : IDisposableTracker {
    public static readonly IDisposableTracker instance = new NeverDisposeDisposableTracker();

    NeverDisposeDisposableTracker() {}

    public int trackedCount => 0;
    public void track(IDisposable a) {}
    public void Dispose() {}
  }

  public static class IDisposableTrackerExts {
    public static void track(this IDisposableTracker tracker, Action onDispose) =>
      tracker.track(new ActionDisposable(onDispose));

    sealed class ActionDisposable : IDisposable {
      Action onDispose;
      public ActionDisposable(Action onDispose) { this.onDispose = onDispose; }

      public void Dispose() {
        var a = onDispose;
        onDispose = null;
        a?.Invoke();
      }
    }
  }
}
