/*
 * Ties disposables to a game object's life. The tracker components dispose everything they hold
 * when Unity destroys the object; the second kind also does so when the object is disabled. The
 * extension methods fetch the object's existing tracker or add one, so repeated calls share one
 * tracker of each kind.
 */
using System;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.dispose {
  /// <summary>Disposes what it tracks when its game object is destroyed.</summary>
  public sealed class GameObjectDisposeTracker : MonoBehaviour, IDisposableTracker {
    readonly DisposableTracker tracker = new DisposableTracker();

    public int trackedCount => tracker.trackedCount;
    public void track(IDisposable a) => tracker.track(a);
    public void Dispose() => tracker.Dispose();

    /// <summary>
    /// Unity calls OnDestroy whatever its access modifier, so it can stay internal.
    /// </summary>
    internal void OnDestroy() => tracker.Dispose();
  }

  /// <summary>Disposes what it tracks when its game object is disabled or destroyed.</summary>
  public sealed class GameObjectOnDisableDisposeTracker : MonoBehaviour, IDisposableTracker, IMB_OnDisable {
    readonly DisposableTracker tracker = new DisposableTracker();

    public int trackedCount => tracker.trackedCount;
    public void track(IDisposable a) => tracker.track(a);
    public void Dispose() => tracker.Dispose();

    public void OnDisable() => tracker.Dispose();
    internal void OnDestroy() => tracker.Dispose();
  }

  public static class GameObjectDisposeTrackerExts {
    public static IDisposableTracker asDisposableTracker(this GameObject o) {
      var tracker = o.GetComponent<GameObjectDisposeTracker>();
      // Unity's bool conversion of a component is false when none was found, which leads to the
      // AddComponent.
      return tracker ? tracker : o.AddComponent<GameObjectDisposeTracker>();
    }

    public static IDisposableTracker asOnDisableDisposableTracker(this GameObject o) {
      var tracker = o.GetComponent<GameObjectOnDisableDisposeTracker>();
      return tracker ? tracker : o.AddComponent<GameObjectOnDisableDisposeTracker>();
    }
  }
}
