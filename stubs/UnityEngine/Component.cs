// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Component : Object {
    internal GameObject _gameObject;

    public GameObject gameObject => _gameObject;
    public Transform transform => _gameObject?.transform;
    public override string name { get => _gameObject?.name ?? base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public bool CompareTag(string t) => gameObject.CompareTag(t);

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => gameObject.GetComponentsInChildren(includeInactive, result);
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
    public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

    internal override void destroyNow() {
      if (destroyed) return;
      // Here a Transform takes its whole GameObject down with it; Unity refuses to destroy a
      // Transform and logs an error instead.
      if (this is Transform) {
        gameObject.destroyNow();
        return;
      }
      if (gameObject.activeInHierarchy) Lifecycle.disable(this);
      Lifecycle.destroyed(this);
      gameObject.removeComponent(this);
      destroyed = true;
    }
  }

  public class Behaviour : Component {
    bool _enabled = true;
    internal bool awoken, started, enableCalled;

    public bool enabled {
      get => _enabled;
      set {
        if (_enabled == value) return;
        _enabled = value;
        if (gameObject != null && gameObject.activeInHierarchy && awoken) {
          if (value) Lifecycle.enable(this);
          else Lifecycle.disable(this);
        }
      }
    }

    public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy && awoken;
  }

  public class MonoBehaviour : Behaviour {
    public bool useGUILayout { get; set; } = true;

    public Coroutine StartCoroutine(IEnumerator routine) {
      // This stub throws; Unity logs this message as an error and returns null without starting
      // the coroutine.
      if (!gameObject.activeInHierarchy)
        throw new InvalidOperationException($"Coroutine couldn't be started because the game object '{name}' is inactive!");
      return PlayerLoop.startCoroutine(this, routine);
    }

    public void StopCoroutine(Coroutine routine) => PlayerLoop.stopCoroutine(routine);
    public void StopCoroutine(IEnumerator routine) => PlayerLoop.stopCoroutine(this, routine);
    public void StopAllCoroutines() => PlayerLoop.stopCoroutines(this);

    public void Invoke(string methodName, float time) => PlayerLoop.invoke(this, methodName, time, -1);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.invoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => PlayerLoop.cancelInvoke(this, null);
    public void CancelInvoke(string methodName) => PlayerLoop.cancelInvoke(this, methodName);

    public static void print(object message) => Debug.Log(message);
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type) {
      var so = (ScriptableObject) Activator.CreateInstance(type, true);
      so.name = "";
      Lifecycle.call(so, "Awake");
      Lifecycle.call(so, "OnEnable");
      return so;
    }
  }
}
