// Stand-in for Unity's GameObject: components, activation (which sends Awake, OnEnable and
// OnDisable as Unity does) and its place in a scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    Transform _transform;
    bool _activeSelf = true;
    internal SceneManagement.Scene _scene;
    /// <summary>A loaded scene's blank root: asked for a MonoBehaviour it lacks, it gets one (Placeholders.cs).</summary>
    internal bool placeholderRoot;

    public GameObject() : this("New Game Object") {}
    public GameObject(string name) : this(name, new Type[0]) {}

    public GameObject(string name, params Type[] components) {
      this.name = name;
      _scene = SceneManagement.SceneManager.sceneForNewObjects;
      var isRect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
      _transform = isRect ? new RectTransform() : new Transform();
      attach(_transform);
      _scene.roots.Add(this);
      foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
    }

    public Transform transform => _transform;
    public GameObject gameObject => this;
    public SceneManagement.Scene scene => transform.root.gameObject._scene;
    /// <summary>
    /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and logs an error
    /// for others.
    /// </summary>
    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";
    public bool CompareTag(string t) => tag == t;
    public bool isStatic { get; set; }

    public bool activeSelf => _activeSelf;
    public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      if (_activeSelf == value || destroyed) return;
      var before = transform.selfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
      _activeSelf = value;
      if (value) Lifecycle.activated(this);
      else Lifecycle.deactivated(before);
    }

    void attach(Component c) {
      c._gameObject = this;
      components.Add(c);
    }

    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

    public Component AddComponent(Type type) {
      if (typeof(Transform).IsAssignableFrom(type)) {
        if (type == typeof(RectTransform) && !(_transform is RectTransform)) {
          var rt = new RectTransform();
          _transform.copyTo(rt);
          components[components.IndexOf(_transform)] = rt;
          rt._gameObject = this;
          _transform = rt;
        }
        return _transform;
      }
      var c = attachNew(type);
      Lifecycle.added(c);
      return c;
    }

    /// <summary>Adds a component without sending it any message yet.</summary>
    internal Component attachNew(Type type) {
      // Only a Transform type named by RequireComponent is added here, while Unity adds each
      // component type that RequireComponent names when the object lacks it.
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (typeof(Transform).IsAssignableFrom(r.type)) AddComponent(r.type);
      var c = (Component) Activator.CreateInstance(type, true);
      attach(c);
      if (c is Behaviour b) PlayerLoop.register(b);
      return c;
    }

    internal void removeComponent(Component c) => components.Remove(c);

    public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));
    public Component GetComponent(Type type) => find(type) ?? placeholder(type);
    Component find(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
    /// <summary>
    /// Unity gives null for a component that the object lacks, but here a placeholder root makes
    /// one and returns it, so GetComponent, TryGetComponent and GetComponentInChildren on that root
    /// can succeed where Unity's would not.
    /// </summary>
    Component placeholder(Type type) => placeholderRoot ? Placeholders.onDemand(this, type) : null;
    public bool TryGetComponent<T>(out T component) {
      component = GetComponent<T>();
      return component != null;
    }
    public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
    public Component[] GetComponents(Type type) => components.Where(c => c && type.IsInstanceOfType(c)).ToArray();

    public T GetComponentInChildren<T>(bool includeInactive = false) => (T) (object) GetComponentInChildren(typeof(T), includeInactive);

    public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
      transform.selfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
        .Select(t => t.gameObject.find(type)).FirstOrDefault(c => c) ?? placeholder(type);

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
      transform.selfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
        .SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();

    public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
      result.Clear();
      result.AddRange(GetComponentsInChildren<T>(includeInactive));
    }

    public T GetComponentInParent<T>() {
      for (var t = transform; t != null; t = t.parent) {
        if (!t.gameObject.activeInHierarchy) continue;
        var c = t.gameObject.find(typeof(T));
        if (c) return (T) (object) c;
      }
      return default;
    }

    public T[] GetComponentsInParent<T>(bool includeInactive = false) {
      var result = new List<T>();
      for (var t = transform; t != null; t = t.parent)
        if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
      return result.ToArray();
    }

    /// <summary>
    /// Only an object's own name is compared here, so a path through its parents is not followed,
    /// unlike Unity's Find, which also takes a path of names joined by slashes.
    /// </summary>
    public static GameObject Find(string name) => SceneManagement.SceneManager.allRootObjects()
      .SelectMany(r => r.transform.selfAndDescendants())
      .Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    public void SendMessage(string methodName, object value = null) => Lifecycle.send(this, methodName, value);

    internal override void destroyNow() {
      if (destroyed) return;
      var all = transform.selfAndDescendants().Select(t => t.gameObject).ToList();
      var wasActive = all.Where(g => g.activeInHierarchy).ToList();
      Lifecycle.deactivated(wasActive);
      foreach (var go in all) {
        foreach (var c in go.components.ToList()) Lifecycle.destroyed(c);
      }
      if (transform.parent != null) transform.parent.children.Remove(transform);
      else scene.roots.Remove(this);
      foreach (var go in all) {
        foreach (var c in go.components) c.destroyed = true;
        go.destroyed = true;
      }
    }
  }
}
