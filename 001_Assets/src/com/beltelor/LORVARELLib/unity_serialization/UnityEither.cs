using System;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
  /// <summary>
  /// An Either that Unity's serializer can store: a flag and both values, of which the flag says
  /// which one counts. Unity does not serialize generic types, so each use is a closed non-generic
  /// subclass.
  /// </summary>
  [Serializable]
  public abstract class UnityEither<A, B> {
    [SerializeField] bool _isA;
    [SerializeField] A _a;
    [SerializeField] B _b;

    /// <summary>The inspector's label of the flag that picks the A case.</summary>
    protected virtual Description isADescription { get; } = new Description("Is A");

    protected UnityEither() {}

    protected UnityEither(Either<A, B> either) {
      _isA = either.isLeft;
      if (either.isLeft) _a = either.__unsafeGetLeft; else _b = either.__unsafeGetRight;
    }

    public Either<A, B> value => _isA ? Either<A, B>.Left(_a) : Either<A, B>.Right(_b);

    public static implicit operator Either<A, B>(UnityEither<A, B> e) => e.value;

    public override string ToString() => $"UnityEither({value})";
  }
}
