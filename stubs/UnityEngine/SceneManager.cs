// Stand-in for Unity's scenes. Scene files are not here: loading a scene makes an empty scene,
// with a blank root that gets the component its loader asks for (see Placeholders.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public struct Scene : IEquatable<Scene> {
    internal readonly SceneData data;
    internal Scene(SceneData data) { this.data = data; }

    public string name => data?.name;
    public int buildIndex => data?.buildIndex ?? -1;
    public bool isLoaded => data != null && data.loaded;
    public bool IsValid() => data != null;
    public int rootCount => data?.roots.Count ?? 0;
    public GameObject[] GetRootGameObjects() => data?.roots.Where(r => r).ToArray() ?? new GameObject[0];
    internal List<GameObject> roots => data.roots;

    public bool Equals(Scene other) => ReferenceEquals(data, other.data);
    public override bool Equals(object obj) => obj is Scene s && Equals(s);
    public override int GetHashCode() => data?.GetHashCode() ?? 0;
    public static bool operator ==(Scene a, Scene b) => a.Equals(b);
    public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
  }

  internal sealed class SceneData {
    public string name;
    public int buildIndex;
    public bool loaded = true;
    public readonly List<GameObject> roots = new List<GameObject>();
  }

  public static class SceneManager {
    static readonly List<SceneData> scenes = new List<SceneData>();
    static SceneData active, dontDestroyOnLoad;

    public static event Action<Scene, LoadSceneMode> sceneLoaded;
    public static event Action<Scene> sceneUnloaded;

    static SceneManager() => reset();

    internal static void reset() {
      scenes.Clear();
      active = new SceneData { name = "Loader", buildIndex = 0 };
      scenes.Add(active);
      dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
    }

    internal static Scene sceneForNewObjects => new Scene(active);

    internal static IEnumerable<GameObject> allRootObjects() =>
      scenes.Concat(new[] { dontDestroyOnLoad }).SelectMany(s => s.roots.ToList()).Where(r => r);

    internal static void moveToDontDestroyOnLoad(GameObject root) {
      if (root._scene.data == dontDestroyOnLoad) return;
      root._scene.roots.Remove(root);
      root._scene = new Scene(dontDestroyOnLoad);
      dontDestroyOnLoad.roots.Add(root);
    }

    public static int sceneCount => scenes.Count;
    public static Scene GetActiveScene() => new Scene(active);
    public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
    public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

    public static bool SetActiveScene(Scene scene) {
      if (!scene.isLoaded) return false;
      active = scene.data;
      return true;
    }

    /// <summary>
    /// The scene is loaded before this call returns; Unity's LoadScene finishes the load on the
    /// next frame.
    /// </summary>
    public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => load(name, -1, mode);
    public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single) => load(null, buildIndex, mode);

    /// <summary>The load finishes at the end of the next frame.</summary>
    public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) => loadAsync(name, -1, mode);
    public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single) => loadAsync(null, buildIndex, mode);

    static AsyncOperation loadAsync(string name, int buildIndex, LoadSceneMode mode) {
      var op = new AsyncOperation();
      void onFrame() {
        if (!op.allowSceneActivation) {
          op.progress = 0.9f;
          return;
        }
        PlayerLoop.afterLateUpdate -= onFrame;
        load(name, buildIndex, mode);
        op.complete();
      }
      PlayerLoop.afterLateUpdate += onFrame;
      return op;
    }

    static void load(string name, int buildIndex, LoadSceneMode mode) {
      if (mode == LoadSceneMode.Single) {
        foreach (var s in scenes.ToList()) unload(s);
      }
      // A load by name gets buildIndex -1, and a load by number gets the name Scene followed by
      // that number; Unity takes both from the build settings.
      var data = new SceneData { name = name ?? $"Scene{buildIndex}", buildIndex = buildIndex };
      scenes.Add(data);
      if (mode == LoadSceneMode.Single || active == null) active = data;
      var previous = active;
      active = data;
      Placeholders.sceneRoot(data);
      active = mode == LoadSceneMode.Single ? data : previous;
      sceneLoaded?.Invoke(new Scene(data), mode);
    }

    /// <summary>
    /// The scene is unloaded and the operation completed within this call, while Unity's unload
    /// finishes on later frames.
    /// </summary>
    public static AsyncOperation UnloadSceneAsync(Scene scene) {
      var op = new AsyncOperation();
      if (scene.data != null) unload(scene.data);
      op.complete();
      return op;
    }

    static void unload(SceneData s) {
      foreach (var root in s.roots.ToList()) Object.DestroyImmediate(root);
      s.loaded = false;
      scenes.Remove(s);
      if (active == s) active = scenes.FirstOrDefault();
      sceneUnloaded?.Invoke(new Scene(s));
    }
  }
}
