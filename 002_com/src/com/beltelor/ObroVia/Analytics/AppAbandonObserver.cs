using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Tells when the player leaves the game (sends it to the background or quits it) before it has
  /// finished loading; after <see cref="loadingFinished"/> nothing more is told.
  /// </summary>
  public static class AppAbandonObserver {
    static readonly Subject<Unit> _onAppAbandoned = new Subject<Unit>();
    static bool loading = true;
    static GameObject listener;

    public static IObservable<Unit> onAppAbandoned {
      get {
        if (!listener) {
          listener = new GameObject(nameof(AppAbandonObserver));
          Object.DontDestroyOnLoad(listener);
          listener.AddComponent<Listener>();
        }
        return _onAppAbandoned;
      }
    }

    public static void loadingFinished() => loading = false;

    static void abandoned() {
      if (loading) _onAppAbandoned.push(F.unit);
    }

    sealed class Listener : MonoBehaviour {
      void OnApplicationPause(bool paused) {
        if (paused) abandoned();
      }

      void OnApplicationQuit() => abandoned();
    }
  }
}
