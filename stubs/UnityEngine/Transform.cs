// Stand-in for Unity's Transform and RectTransform: the hierarchy, and positions, rotations and
// scales (local and world).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    internal readonly List<Transform> children = new List<Transform>();
    Transform _parent;

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public Transform root => _parent == null ? this : _parent.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform newParent) => SetParent(newParent, true);

    public void SetParent(Transform newParent, bool worldPositionStays) {
      if (newParent == _parent) return;
      Vector3 pos = position, scale = lossyScale;
      var rot = rotation;
      var wasActive = gameObject.activeInHierarchy;
      var activeBefore = selfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
      if (_parent != null) _parent.children.Remove(this);
      else gameObject._scene.roots.Remove(gameObject);
      _parent = newParent;
      if (newParent != null) newParent.children.Add(this);
      else (gameObject._scene = SceneManagement.SceneManager.sceneForNewObjects).roots.Add(gameObject);
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
        var ps = newParent == null ? Vector3.one : newParent.lossyScale;
        localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
      }
      var isActive = gameObject.activeInHierarchy;
      if (!wasActive && isActive) Lifecycle.activated(gameObject);
      else if (wasActive && !isActive) Lifecycle.deactivated(activeBefore);
    }

    static float div(float a, float b) => b == 0 ? a : a / b;

    public Vector3 position {
      get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
      set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation {
      get => _parent == null ? localRotation : _parent.rotation * localRotation;
      set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;

    public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

    public Vector3 InverseTransformPoint(Vector3 p) {
      var local = Quaternion.Inverse(rotation) * (p - position);
      var s = lossyScale;
      return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
    }

    /// <summary>
    /// The move is applied along world axes; Unity's Translate with no Space argument moves along
    /// the transform's own axes.
    /// </summary>
    public void Translate(Vector3 translation) => position += translation;
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

    public int GetSiblingIndex() => _parent == null ? gameObject._scene.roots.IndexOf(gameObject) : _parent.children.IndexOf(this);
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public void SetSiblingIndex(int index) {
      // A root object's order is left unchanged here; Unity also reorders root objects within
      // their scene.
      if (_parent == null) return;
      _parent.children.Remove(this);
      _parent.children.Insert(Math.Max(0, Math.Min(index, _parent.children.Count)), this);
    }

    public Transform Find(string n) {
      var parts = n.Split('/');
      var current = this;
      foreach (var part in parts) {
        current = current.children.FirstOrDefault(c => c.name == part);
        if (current == null) return null;
      }
      return current;
    }

    public bool IsChildOf(Transform p) {
      for (var t = this; t != null; t = t._parent) if (t == p) return true;
      return false;
    }

    public void DetachChildren() {
      foreach (var c in children.ToList()) c.SetParent(null);
    }

    internal IEnumerable<Transform> selfAndDescendants() {
      yield return this;
      foreach (var c in children.ToList())
      foreach (var d in c.selfAndDescendants())
        yield return d;
    }

    internal virtual void copyValuesTo(Transform other) {
      other.localPosition = localPosition;
      other.localRotation = localRotation;
      other.localScale = localScale;
    }

    internal void copyTo(Transform other) {
      copyValuesTo(other);
      other._parent = _parent;
      other.children.AddRange(children);
      foreach (var c in children) c._parent = other;
      if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = other;
    }
  }

  public class RectTransform : Transform {
    public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// These offsets are stored on their own, apart from the other fields; in Unity they are
    /// derived from anchors, anchoredPosition, sizeDelta and pivot, and setting one changes those.
    /// </summary>
    public Vector2 offsetMin { get; set; }
    public Vector2 offsetMax { get; set; }

    internal override void copyValuesTo(Transform other) {
      base.copyValuesTo(other);
      if (!(other is RectTransform r)) return;
      r.sizeDelta = sizeDelta;
      r.pivot = pivot;
      r.anchorMin = anchorMin;
      r.anchorMax = anchorMax;
      r.offsetMin = offsetMin;
      r.offsetMax = offsetMax;
    }

    /// <summary>
    /// Only sizeDelta and pivot shape this rect; Unity also adds the anchors' span of the parent
    /// rect.
    /// </summary>
    public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

    public enum Axis { Horizontal, Vertical }
    public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
      sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
  }
}
