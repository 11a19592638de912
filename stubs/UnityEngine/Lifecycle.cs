// Sends Unity's messages by name (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...) to
// components, as Unity does: on any method of that name with no parameters, whatever its access.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  static class Lifecycle {
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    internal static MethodInfo find(Type type, string name) {
      if (methods.TryGetValue((type, name), out var cached)) return cached;
      MethodInfo found = null;
      for (var t = type; t != null && found == null && t != typeof(Object); t = t.BaseType)
        found = t.GetMethod(
          name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
          null, Type.EmptyTypes, null
        );
      return methods[(type, name)] = found;
    }

    internal static bool has(Object o, string name) => find(o.GetType(), name) != null;

    internal static void call(Object o, string name) {
      var m = find(o.GetType(), name);
      if (m == null) return;
      try { m.Invoke(o, null); }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
    }

    internal static void send(GameObject go, string name, object value) {
      foreach (var c in go.components.ToList()) {
        var m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A component without the method is skipped, and no component having it goes unreported,
        // unlike Unity's SendMessage, which by default logs an error when nothing receives the
        // message.
        if (m == null) continue;
        try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
      }
    }

    /// <summary>A component was added: awake and enable it now if its object is active.</summary>
    internal static void added(Component c) {
      if (c is Behaviour b && c.gameObject.activeInHierarchy) {
        awake(b);
        if (b.enabled && !b.destroyed) enable(b);
      }
    }

    /// <summary>go became active: its subtree's active objects awake and enable.</summary>
    internal static void activated(GameObject go) {
      var objects = go.transform.selfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
      foreach (var g in objects)
      foreach (var c in g.components.ToList())
        if (c is Behaviour b && !b.destroyed) {
          awake(b);
          if (b.enabled && !b.destroyed && g.activeInHierarchy) enable(b);
        }
    }

    /// <summary>These objects were active and are not now (or are being destroyed).</summary>
    internal static void deactivated(List<GameObject> wereActive) {
      foreach (var g in wereActive)
      foreach (var c in g.components.ToList())
        if (c is Behaviour b) {
          disable(b);
          if (b is MonoBehaviour mb) PlayerLoop.stopCoroutines(mb);
        }
    }

    static void awake(Behaviour b) {
      if (b.awoken) return;
      b.awoken = true;
      call(b, "Awake");
    }

    internal static void enable(Behaviour b) {
      if (b.enableCalled) return;
      b.enableCalled = true;
      call(b, "OnEnable");
    }

    internal static void disable(Component c) {
      if (!(c is Behaviour b) || !b.enableCalled) return;
      b.enableCalled = false;
      call(b, "OnDisable");
    }

    internal static void destroyed(Component c) {
      if (c is Behaviour b) {
        disable(b);
        if (b is MonoBehaviour mb) {
          PlayerLoop.stopCoroutines(mb);
          PlayerLoop.cancelInvoke(mb, null);
        }
        if (b.awoken) call(b, "OnDestroy");
        PlayerLoop.unregister(b);
      }
    }
  }
}
