// Stand-in for Unity's Object: names, destruction and Unity's null (a destroyed object == null and
// is false as a bool), Instantiate (see Cloner.cs) and finding objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// Unity also defines single flags such as HideInInspector and NotEditable, which this enum
  /// lacks.
  /// </summary>
  [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

  public class Object {
    static int nextInstanceId = 1;
    int instanceId = nextInstanceId++;
    string _name = "";
    internal bool destroyed;

    public virtual string name { get => _name; set => _name = value ?? ""; }
    public HideFlags hideFlags { get; set; }
    public int GetInstanceID() => instanceId;

    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

    public static bool operator ==(Object a, Object b) {
      bool aNull = !a, bNull = !b;
      if (aNull || bNull) return aNull && bNull;
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
    public override int GetHashCode() => instanceId;
    public override string ToString() => $"{name} ({GetType().Name})";

    /// <summary>Destroys at the end of this frame, or after t seconds of game time.</summary>
    public static void Destroy(Object obj, float t = 0) {
      if (!obj) return;
      PlayerLoop.scheduleDestroy(obj, t);
    }

    public static void DestroyImmediate(Object obj) {
      if (obj) obj.destroyNow();
    }

    internal virtual void destroyNow() => destroyed = true;

    internal Object memberwiseCopy() {
      var copy = (Object) MemberwiseClone();
      copy.instanceId = nextInstanceId++;
      return copy;
    }

    public static void DontDestroyOnLoad(Object target) {
      var go = target as GameObject ?? (target as Component)?.gameObject;
      // The root of any object is moved here, while Unity's DontDestroyOnLoad acts only on a root
      // GameObject or a component on one and just warns for any other.
      if (go) SceneManagement.SceneManager.moveToDontDestroyOnLoad(go.transform.root.gameObject);
    }

    public static T Instantiate<T>(T original) where T : Object => Cloner.instantiate(original, null, false);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.instantiate(original, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      Cloner.instantiate(original, parent, worldPositionStays);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
      var copy = Cloner.instantiate(original, null, false);
      place(copy, position, rotation);
      return copy;
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
      var copy = Cloner.instantiate(original, parent, false);
      place(copy, position, rotation);
      return copy;
    }

    public static Object Instantiate(Object original) => Cloner.instantiate(original, null, false);

    static void place(Object o, Vector3 position, Quaternion rotation) {
      var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
      if (t) {
        t.position = position;
        t.rotation = rotation;
      }
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() where T : Object => allObjects().OfType<T>().ToArray();

    public static Object[] FindObjectsOfType(Type type) => allObjects().Where(type.IsInstanceOfType).ToArray();

    static IEnumerable<Object> allObjects() {
      foreach (var root in SceneManagement.SceneManager.allRootObjects())
      foreach (var t in root.transform.selfAndDescendants()) {
        if (!t.gameObject.activeInHierarchy) continue;
        yield return t.gameObject;
        foreach (var c in t.gameObject.components) yield return c;
      }
    }
  }
}
