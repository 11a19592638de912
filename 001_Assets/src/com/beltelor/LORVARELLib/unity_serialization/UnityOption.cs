using System;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
  /// <summary>
  /// An Option that Unity's serializer can store: a flag and a value. Unity does not serialize
  /// generic types, so each use is a closed non-generic subclass.
  /// </summary>
  [Serializable]
  public abstract class UnityOption<A> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;

    protected UnityOption() {}

    protected UnityOption(Option<A> value) {
      _isSome = value.isSome;
      _value = value.isSome ? value.__unsafeGetValue : default;
    }

    public bool isSome => _isSome;
    public bool isNone => !_isSome;
    public Option<A> value => _isSome ? _value.some() : F.none<A>();

    public static implicit operator Option<A>(UnityOption<A> o) => o?.value ?? F.none<A>();

    public override string ToString() => $"UnityOption({value})";

    public override bool Equals(object obj) =>
      obj is UnityOption<A> other && GetType() == other.GetType() && value.Equals(other.value);
    public override int GetHashCode() => value.GetHashCode();
  }
}
