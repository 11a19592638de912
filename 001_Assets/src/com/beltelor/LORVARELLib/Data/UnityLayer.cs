/*
 * Wraps a Unity layer index in a serializable value: Unity stores the private _index field, and
 * equality, hashing and text all go by that index alone.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>One of Unity's object layers, by its index.</summary>
  [Serializable]
  public struct UnityLayer : IEquatable<UnityLayer> {
    [SerializeField] int _index;
    public int index => _index;

    public UnityLayer(int index) { _index = index; }

    public bool Equals(UnityLayer other) => _index == other._index;
    public override bool Equals(object obj) => obj is UnityLayer l && Equals(l);
    public override int GetHashCode() => _index;
    public override string ToString() => $"{nameof(UnityLayer)}({_index})";
  }
}
