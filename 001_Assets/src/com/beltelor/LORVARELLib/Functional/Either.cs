/*
 * A value that holds either a left A or a right B, with isRight telling which side is set; the
 * other side's field keeps its type's default. Most operations branch on that flag: map and
 * flatMap act on the right and carry a left through unchanged, fold picks the function for the set
 * side, and the Option views and the OrThrow properties expose one side. EitherExts.getOrLog turns
 * a left into a logged error and None, and the static Either class builds values with both types
 * named.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Either<A, B> : IEquatable<Either<A, B>> {
    readonly A _left;
    readonly B _right;
    /// <summary>
    /// A default Either has isRight false, so it is a Left holding default(A).
    /// </summary>
    public readonly bool isRight;

    public Either(A left) {
      _left = left;
      _right = default;
      isRight = false;
    }

    public Either(B right) {
      _left = default;
      _right = right;
      isRight = true;
    }

    public static Either<A, B> Left(A a) => new Either<A, B>(a);
    public static Either<A, B> Right(B b) => new Either<A, B>(b);

    public bool isLeft => !isRight;
    public A __unsafeGetLeft => _left;
    public B __unsafeGetRight => _right;
    public Option<A> leftValue => isLeft ? _left.some() : F.none<A>();
    public Option<B> rightValue => isRight ? _right.some() : F.none<B>();

    /// <summary>
    /// a receives the left field even for a Right, where that field is default(A).
    /// </summary>
    public bool leftValueOut(out A a) {
      a = _left;
      return isLeft;
    }

    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isLeft ? onLeft(_left) : onRight(_right);

    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isLeft) onLeft(_left); else onRight(_right);
    }

    public Either<C, B> mapLeft<C>(Fn<A, C> f) => isLeft ? Either<C, B>.Left(f(_left)) : Either<C, B>.Right(_right);
    public Either<A, C> mapRight<C>(Fn<B, C> f) => isLeft ? Either<A, C>.Left(_left) : Either<A, C>.Right(f(_right));
    public Either<A, C> map<C>(Fn<B, C> f) => mapRight(f);
    public Either<A, C> flatMapRight<C>(Fn<B, Either<A, C>> f) => isLeft ? Either<A, C>.Left(_left) : f(_right);
    public Either<A, C> flatMap<C>(Fn<B, Either<A, C>> f) => flatMapRight(f);
    public B rightOrThrow => isRight ? _right : throw new InvalidOperationException($"Either#rightOrThrow: {_left}");
    public A leftOrThrow => isLeft ? _left : throw new InvalidOperationException($"Either#leftOrThrow: {_right}");

    public bool Equals(Either<A, B> other) =>
      isRight == other.isRight && (isRight
        ? EqualityComparer<B>.Default.Equals(_right, other._right)
        : EqualityComparer<A>.Default.Equals(_left, other._left));
    public override bool Equals(object obj) => obj is Either<A, B> e && Equals(e);
    /// <summary>
    /// The side number enters the hash, so Left and Right of equal values usually hash differently.
    /// </summary>
    public override int GetHashCode() => isRight ? HashCode.Combine(1, _right) : HashCode.Combine(0, _left);
    public override string ToString() => isLeft ? $"Left({_left})" : $"Right({_right})";

    public static implicit operator Either<A, B>(A a) => Left(a);
    public static implicit operator Either<A, B>(B b) => Right(b);
  }

  public static class EitherExts {
    /// <summary>The right value; a left one is logged as an error, with the message, and gives None.</summary>
    public static Option<B> getOrLog<A, B>(this Either<A, B> e, string message, UnityEngine.Object context = null, ILog log = null) {
      if (e.isRight) return e.__unsafeGetRight.some();
      // With no log given, Log.d is used.
      var l = log ?? Log.d;
      // A Unity object converts to false when it is null or destroyed, so the message is then
      // logged without a context.
      if (context) l.error($"{message}: {e.__unsafeGetLeft}", context);
      else l.error($"{message}: {e.__unsafeGetLeft}");
      return F.none<B>();
    }
  }

  public static class Either {
    public static Either<A, B> left<A, B>(A a) => Either<A, B>.Left(a);
    public static Either<A, B> right<A, B>(B b) => Either<A, B>.Right(b);
  }
}
