// Stand-in for Unity's Resources: assets built into the player. The game's data holds them (see GameData);
// a path that it does not hold finds nothing (null, or an empty array), as a path with no asset does in Unity.
using System;

namespace UnityEngine {
  public class ResourceRequest : AsyncOperation {
    public Object asset { get; internal set; }
  }

  public static class Resources {
    public static Object Load(string path) => Load(path, typeof(Object));
    public static Object Load(string path, Type systemTypeInstance) => Placeholders.resource(path, systemTypeInstance);
    public static T Load<T>(string path) where T : Object => (T) Load(path, typeof(T));
    public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    public static Object[] LoadAll(string path) => new Object[0];

    public static ResourceRequest LoadAsync(string path) => LoadAsync<Object>(path);

    public static ResourceRequest LoadAsync<T>(string path) where T : Object {
      var request = new ResourceRequest { asset = Load<T>(path) };
      request.complete();
      return request;
    }

    /// <summary>Frees the asset's memory in Unity, which loads it again when next used: the object stays usable.</summary>
    public static void UnloadAsset(Object assetToUnload) {}

    public static AsyncOperation UnloadUnusedAssets() {
      var op = new AsyncOperation();
      op.complete();
      return op;
    }
  }
}
