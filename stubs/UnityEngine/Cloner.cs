// Stand-in for Unity's Instantiate: copies an object through its serialized fields, as Unity's
// serializer does, and points references inside a copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  static class Cloner {
    const int maxDepth = 10;
    static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

    internal static T instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      switch ((Object) original) {
        case GameObject go: return (T) copyHierarchy(go, parent, worldPositionStays)[go];
        case Component c: return (T) copyHierarchy(c.gameObject, parent, worldPositionStays)[c];
        default: return (T) copyAsset(original);
      }
    }

    static Dictionary<Object, Object> copyHierarchy(GameObject source, Transform parent, bool worldPositionStays) {
      var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      var root = copyObject(source, null, map);
      root.name = source.name + "(Clone)";
      foreach (var pair in map.ToList())
        if (pair.Key is Component c && !(c is Transform)) copyFields(c, pair.Value, map, 0);
      if (parent == null || worldPositionStays) {
        root.transform.position = source.transform.position;
        root.transform.rotation = source.transform.rotation;
        root.transform.localScale = source.transform.lossyScale;
      }
      root.transform.SetParent(parent, worldPositionStays);
      Lifecycle.activated(root);
      return map;
    }

    /// <summary>Copies the object, its components and children without sending any message.</summary>
    static GameObject copyObject(GameObject source, Transform parent, Dictionary<Object, Object> map) {
      var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
      copy.SetActive(source.activeSelf);
      copy.layer = source.layer;
      copy.tag = source.tag;
      copy.isStatic = source.isStatic;
      source.transform.copyValuesTo(copy.transform);
      if (parent != null) copy.transform.SetParent(parent, false);
      map[source] = copy;
      map[source.transform] = copy.transform;
      foreach (var c in source.components.Where(c => c && !(c is Transform))) {
        var cc = copy.attachNew(c.GetType());
        if (c is Behaviour b) ((Behaviour) cc).enabled = b.enabled;
        map[c] = cc;
      }
      foreach (var child in source.transform.children) copyObject(child.gameObject, copy.transform, map);
      return copy;
    }

    static Object copyAsset(Object original) {
      var type = original.GetType();
      var copy = hasDefaultConstructor(type) ? (Object) Activator.CreateInstance(type, true) : original.memberwiseCopy();
      copyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy }, 0);
      copy.name = original.name + "(Clone)";
      if (copy is ScriptableObject) {
        Lifecycle.call(copy, "Awake");
        Lifecycle.call(copy, "OnEnable");
      }
      return copy;
    }

    static void copyFields(object source, object copy, Dictionary<Object, Object> map, int depth) {
      foreach (var f in serializedFields(source.GetType())) f.SetValue(copy, copyValue(f.GetValue(source), f.FieldType, map, depth));
    }

    static object copyValue(object value, Type type, Dictionary<Object, Object> map, int depth) {
      if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
      if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return value;
      if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
      if (depth >= maxDepth) return type.IsValueType ? Activator.CreateInstance(type) : null;
      if (type.IsArray) {
        var element = type.GetElementType();
        var source = (Array) value ?? Array.CreateInstance(element, 0);
        var array = Array.CreateInstance(element, source.Length);
        for (var i = 0; i < source.Length; i++) array.SetValue(copyValue(source.GetValue(i), element, map, depth + 1), i);
        return array;
      }
      if (isList(type)) {
        var list = (IList) Activator.CreateInstance(type);
        if (value != null)
          foreach (var x in (IList) value) list.Add(copyValue(x, type.GetGenericArguments()[0], map, depth + 1));
        return list;
      }
      var result = newInstance(value?.GetType() ?? type);
      if (value != null) copyFields(value, result, map, depth + 1);
      return result;
    }

    /// <summary>The fields that Unity serializes, base classes' first: public or [SerializeField], neither
    /// static, readonly nor [NonSerialized], of a type that Unity serializes.</summary>
    internal static FieldInfo[] serializedFields(Type type) {
      if (fields.TryGetValue(type, out var cached)) return cached;
      var result = new List<FieldInfo>();
      for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        result.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
          .Where(serialized));
      return fields[type] = result.ToArray();
    }

    static bool serialized(FieldInfo f) =>
      !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
      (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && serializable(f.FieldType);

    static bool serializable(Type t) =>
      element(t) || (t.IsArray && t.GetArrayRank() == 1 && element(t.GetElementType())) || (isList(t) && element(t.GetGenericArguments()[0]));

    static bool element(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || plain(t);

    /// <summary>A [Serializable] class or struct that is not Unity's Object: copied by value.</summary>
    internal static bool plain(Type t) =>
      t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsArray && !t.IsEnum &&
      !t.ContainsGenericParameters && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
      t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.");

    internal static bool isList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    internal static bool hasDefaultConstructor(Type t) =>
      t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

    internal static object newInstance(Type t) =>
      hasDefaultConstructor(t) ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
  }
}
