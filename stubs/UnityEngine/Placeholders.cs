// Blank placeholders for what Unity's scenes and prefabs would have set, which are not in the tree:
// objects made as a scene would load them, their serialized references filled with blank objects of
// the fields' types (a GameObject or a UI component gets a RectTransform, as a UI prefab has), and the blank root of a
// loaded scene that gives the component asked of it.
// Fields that Unity's own components declare are left as those components set them. The game's data
// (the values designers set in the editor) is read from the data file that the game ships, as Unity
// reads serialized assets: see GameData; so is what a scene holds beside its root, the children that a
// prefab holds, and the place and settings of Unity components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
  public static class Placeholders {
    /// <summary>How many objects deep placeholders go; plain serializable values inside an object do not count.</summary>
    const int maxDepth = 7;

    /// <summary>A new active object with a T whose serialized fields hold placeholders, awoken and enabled
    /// as a scene's object is on load.</summary>
    public static T create<T>(string name = null) where T : Component => (T) create(typeof(T), name);

    public static Component create(Type type, string name = null) {
      if (!typeof(Component).IsAssignableFrom(type)) throw new ArgumentException($"{type} is not a Component");
      var go = new GameObject(name ?? type.Name);
      var filling = new Filling();
      var c = filling.component(go, type, 0);
      filling.finish(go);
      return c;
    }

    static GameObject _prefabs;

    /// <summary>
    /// Where the placeholders of prefabs are kept: an inactive object outside the scenes, as prefab
    /// assets are. Prefabs are what assets reference, and fields named as prefabs.
    /// </summary>
    static Transform prefabs {
      get {
        if (!_prefabs) {
          _prefabs = new GameObject("Prefabs");
          _prefabs.SetActive(false);
          Object.DontDestroyOnLoad(_prefabs);
        }
        return _prefabs.transform;
      }
    }

    /// <summary>The blank root, and the objects that the data says the scene holds beside it.</summary>
    internal static void sceneRoot(SceneManagement.SceneData data) {
      new GameObject(data.name) { placeholderRoot = true };
      if (!(GameData.scene(data.name) is JsonElement objects)) return;
      foreach (var o in objects.EnumerateArray()) {
        var go = new GameObject(o.GetProperty("name").GetString());
        var filling = new Filling();
        filling.components(go, 0, o);
        filling.finish(go);
      }
    }

    /// <summary>The game's resource at the path, of the type asked for, filled from the data; null when the data has none.</summary>
    internal static Object resource(string path, Type type) {
      if (!(GameData.gameResource(path) is JsonElement data)) return null;
      var filling = new Filling();
      var asset = (Object) filling.unityObject(type, path, prefabs, 0, data);
      filling.finish(prefabs.gameObject);
      return asset;
    }

    static readonly JsonSerializerOptions withFields = new JsonSerializerOptions { IncludeFields = true };

    /// <summary>
    /// What the editor sets on a component: its place ("position": [x, y]), whether its object is kept hidden
    /// ("active": false, a popup's prefab) and a Unity component's properties by name.
    /// </summary>
    static void settings(Component c, JsonElement data) {
      foreach (var p in data.EnumerateObject()) {
        if (p.Name == "position") c.transform.localPosition = new Vector3(p.Value[0].GetSingle(), p.Value[1].GetSingle());
        else if (p.Name == "active") c.gameObject.SetActive(p.Value.GetBoolean());
        else if (c.GetType().Assembly == typeof(Object).Assembly && c.GetType().GetProperty(p.Name) is PropertyInfo prop && prop.CanWrite)
          prop.SetValue(c, p.Value.Deserialize(prop.PropertyType, withFields));
      }
    }

    /// <summary>
    /// The component that a scene root is asked for and lacks: a MonoBehaviour is added, filled. A subtype of
    /// one that it holds is not: the root holds that one (a level that is not also a tutorial level).
    /// </summary>
    internal static Component onDemand(GameObject root, Type type) {
      if (!typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters ||
          root.GetComponents<MonoBehaviour>().Any(c => c.GetType().IsAssignableFrom(type))) return null;
      var filling = new Filling();
      var c = filling.component(root, type, 0);
      filling.finish(root);
      return c;
    }

    /// <summary>Builds placeholders with no message sent, then sends them: assets first, then the objects.</summary>
    sealed class Filling {
      readonly List<ScriptableObject> assets = new List<ScriptableObject>();
      readonly HashSet<Type> chain = new HashSet<Type>();
      readonly List<GameObject> given = new List<GameObject>();

      internal void finish(GameObject root) {
        foreach (var so in assets) {
          Lifecycle.call(so, "Awake");
          Lifecycle.call(so, "OnEnable");
        }
        Lifecycle.activated(root);
      }

      internal Component component(GameObject go, Type type, int depth, JsonElement? data = null) {
        if (typeof(Transform).IsAssignableFrom(type)) return go.AddComponent(type);
        var c = go.attachNew(type);
        fill(c, go.transform, depth, data);
        components(go, depth, data);
        return c;
      }

      /// <summary>The components that the data gives the object beside its own ("components": {full type name: data}).</summary>
      internal void components(GameObject go, int depth, JsonElement? data) {
        if (data?.ValueKind == JsonValueKind.Object && data.Value.TryGetProperty("components", out var cs))
          foreach (var c in cs.EnumerateObject()) component(go, GameData.componentType(c.Name), depth, c.Value);
      }

      /// <summary>Fills the serialized fields: with the given data, else the data of the target's type, else placeholders.</summary>
      void fill(object target, Transform holder, int depth, JsonElement? data = null) {
        var type = target.GetType();
        data ??= GameData.of(type);
        chain.Add(type);
        if (target is Object o && data.HasValue && data.Value.TryGetProperty("name", out var objName)) o.name = objName.GetString();
        if (target is Component comp && data.HasValue) {
          settings(comp, data.Value);
          children(comp.transform, depth, data.Value);
        }
        foreach (var f in Cloner.serializedFields(type))
          if (f.DeclaringType.Assembly != typeof(Object).Assembly) {
            var name = fieldName(f);
            var fieldHolder = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? prefabs : holder;
            JsonElement? given = data.HasValue && data.Value.TryGetProperty(name, out var v) ? v : null;
            f.SetValue(target, value(f.FieldType, f.GetValue(target), name, nonEmpty(f), fieldHolder, depth + 1, given));
          }
        chain.Remove(type);
      }

      /// <summary>
      /// The objects that the data puts under this one ("children": [{ "name", "active", "components", "children" }]),
      /// as a prefab holds them; a field of the name under it refers to that object, as a prefab's reference does.
      /// </summary>
      void children(Transform parent, int depth, JsonElement data) {
        if (!data.TryGetProperty("children", out var items)) return;
        foreach (var item in items.EnumerateArray()) {
          var go = child(parent, item.GetProperty("name").GetString(), true);
          if (item.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
          given.Add(go);
          children(go.transform, depth + 1, item);
          components(go, depth + 1, item);
        }
      }

      object value(Type type, object current, string name, bool nonEmpty, Transform holder, int depth, JsonElement? data = null) {
        if (data.HasValue && (type == typeof(string) || type.IsPrimitive || type.IsEnum))
          return type.IsEnum ? Enum.Parse(type, data.Value.GetString()) : data.Value.Deserialize(type);
        if (type == typeof(string)) return current ?? "";
        if (data.HasValue && type.IsValueType && type.Assembly == typeof(Object).Assembly) return data.Value.Deserialize(type, withFields);
        if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(Object).Assembly)) return current;
        if (typeof(Object).IsAssignableFrom(type))
          return ReferenceEquals(current, null) || data.HasValue ? unityObject(type, name, holder, depth, data) : current;
        var items = data.HasValue && data.Value.ValueKind == JsonValueKind.Array ? data.Value.EnumerateArray().ToArray() : null;
        if (type.IsArray) {
          var element = type.GetElementType();
          var array = items != null ? Array.CreateInstance(element, items.Length) : (Array) current ?? Array.CreateInstance(element, 0);
          if (array.Length == 0 && nonEmpty) array = Array.CreateInstance(element, 1);
          for (var i = 0; i < array.Length; i++)
            array.SetValue(value(element, array.GetValue(i), $"{name}[{i}]", false, holder, depth, items?[i]), i);
          return array;
        }
        if (Cloner.isList(type)) {
          var element = type.GetGenericArguments()[0];
          var list = (items == null ? (IList) current : null) ?? (IList) Activator.CreateInstance(type);
          if (items != null) foreach (var _ in items) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
          if (list.Count == 0 && nonEmpty) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
          for (var i = 0; i < list.Count; i++) list[i] = value(element, list[i], $"{name}[{i}]", false, holder, depth, items?[i]);
          return list;
        }
        if (!Cloner.plain(type) || chain.Contains(type)) return current;
        var obj = current ?? Cloner.newInstance(type);
        fill(obj, holder, depth - 1, data);
        return obj;
      }

      internal object unityObject(Type type, string name, Transform holder, int depth, JsonElement? data = null) {
        if (data?.ValueKind == JsonValueKind.Object && data.Value.TryGetProperty("$type", out var concrete))
          type = type.Assembly.GetTypes().First(t => t.Name == concrete.GetString() && type.IsAssignableFrom(t));
        if (type.IsAbstract || type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) ||
            type == typeof(MonoBehaviour) || type == typeof(ScriptableObject)) return null;
        var made = given.FirstOrDefault(g => g.name == name && g.transform.IsChildOf(holder));
        if (made && type == typeof(GameObject)) return made;
        if (made && typeof(Component).IsAssignableFrom(type)) return made.GetComponent(type) ?? component(made, type, depth, data);
        // A GameObject that the data gives components is a prefab asset of its own, filled apart from its referrer.
        if (type == typeof(GameObject) && data?.ValueKind == JsonValueKind.Object && data.Value.TryGetProperty("components", out _)) {
          var prefab = child(prefabs, data.Value.TryGetProperty("name", out var n) ? n.GetString() : name, false);
          var filling = new Filling();
          filling.components(prefab, 0, data);
          filling.finish(prefab);
          return prefab;
        }
        if (type == typeof(GameObject)) return child(holder, name, true);
        if (typeof(Transform).IsAssignableFrom(type)) return child(holder, name, type == typeof(RectTransform)).transform;
        if (typeof(Component).IsAssignableFrom(type))
          return fillable(type, depth) ? component(child(holder, name, ui(type)), type, depth, data) : null;
        if (typeof(ScriptableObject).IsAssignableFrom(type)) {
          if (!fillable(type, depth)) return null;
          var so = (ScriptableObject) Activator.CreateInstance(type, true);
          so.name = name;
          fill(so, prefabs, depth, data);
          assets.Add(so);
          return so;
        }
        if (!Cloner.hasDefaultConstructor(type)) return null;
        var asset = (Object) Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
      }

      /// <summary>A UI component, whose object has a RectTransform as a UI prefab's has.</summary>
      static bool ui(Type type) =>
        typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || typeof(EventSystems.IEventSystemHandler).IsAssignableFrom(type);

      bool fillable(Type type, int depth) => depth <= maxDepth && !chain.Contains(type);

      static GameObject child(Transform holder, string name, bool rect) {
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(holder, false);
        return go;
      }

      static string fieldName(FieldInfo f) =>
        f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;

      static bool nonEmpty(FieldInfo f) => f.GetCustomAttributes(true).Any(a => a.GetType().Name == "NonEmptyAttribute");
    }
  }
}
