/*
 * A struct that either holds a value or is empty, with isSome as the flag. Option.None and the
 * None struct convert to an empty option of any type, and F.none and some build the two cases.
 * Most methods branch on isSome: map, flatMap, filter and zip keep emptiness, the overloads that
 * take a function call it only when needed, and the true, false and | operators let a || b pick
 * the first Some. The struct is also an IEnumerable of zero or one element.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>A value that may be missing: an empty option converts to any Option&lt;A&gt;.</summary>
  public struct None {
    public static readonly None _ = new None();
  }

  public static class Option {
    public static readonly None None = new None();

    public static Option<A> a<A>(A value) => new Option<A>(value);
    public static Option<A> flatten<A>(Option<Option<A>> opt) => opt.isSome ? opt.__unsafeGetValue : F.none<A>();
  }

  public struct Option<A> : IEquatable<Option<A>>, IEnumerable<A> {
    /// <summary>
    /// Equal to default(Option&lt;A&gt;), since isSome is then false.
    /// </summary>
    public static readonly Option<A> None = new Option<A>();

    readonly A value;
    public readonly bool isSome;

    /// <summary>
    /// isSome becomes true whatever the value, so a null value gives a Some holding null; F.opt is
    /// the call that turns null into None.
    /// </summary>
    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isNone => !isSome;
    /// <summary>An empty option of the same type, for <c>x = x.none</c>.</summary>
    public Option<A> none => None;
    /// <summary>
    /// Returns default(A) for None, without a check.
    /// </summary>
    public A __unsafeGetValue => value;

    public A get { get {
      if (isSome) return value;
      throw new InvalidOperationException("#get on None!");
    } }

    /// <summary>
    /// a is set on None as well, to default(A).
    /// </summary>
    public bool valueOut(out A a) {
      a = value;
      return isSome;
    }

    public A getOrElse(A orElse) => isSome ? value : orElse;
    /// <summary>
    /// orElse is called only for None, unlike the overload above, which takes a value already
    /// computed.
    /// </summary>
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();
    public A getOrThrow(Fn<Exception> getEx) => isSome ? value : throw getEx();
    public A getOrThrow(string message) => isSome ? value : throw new InvalidOperationException(message);
    public Option<A> orElse(Option<A> other) => isSome ? this : other;
    public Option<A> orElse(Fn<Option<A>> other) => isSome ? this : other();

    public B fold<B>(B ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty;
    public B fold<B>(Fn<B> ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty();

    public void voidFold(Act ifEmpty, Act<A> ifSome) {
      if (isSome) ifSome(value); else ifEmpty();
    }

    /// <summary>
    /// The result is Some even when f returns null.
    /// </summary>
    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> predicate) => isSome && predicate(value) ? this : None;
    public bool exists(Fn<A, bool> predicate) => isSome && predicate(value);
    public bool exists(A a) => isSome && EqualityComparer<A>.Default.Equals(value, a);
    public bool contains(A a) => exists(a);

    public IEnumerable<A> asEnum() => this;

    public Option<A> tap(Act<A> f) {
      if (isSome) f(value);
      return this;
    }

    public void each(Act<A> f) { if (isSome) f(value); }

    public Option<Tpl<A, B>> zip<B>(Option<B> other) => zip(other, F.t);
    public Option<C> zip<B, C>(Option<B> other, Fn<A, B, C> zipper) =>
      isSome && other.isSome ? new Option<C>(zipper(value, other.__unsafeGetValue)) : Option<C>.None;

    public Either<A, B> toLeft<B>(B right) => isSome ? Either<A, B>.Left(value) : Either<A, B>.Right(right);
    public Either<B, A> toRight<B>(B left) => isSome ? Either<B, A>.Right(value) : Either<B, A>.Left(left);
    public Either<A, B> toLeft<B>(Fn<B> right) => isSome ? Either<A, B>.Left(value) : Either<A, B>.Right(right());
    public Either<B, A> toRight<B>(Fn<B> left) => isSome ? Either<B, A>.Right(value) : Either<B, A>.Left(left());

    /// <summary>
    /// Two Nones are equal without comparing their stored values.
    /// </summary>
    public bool Equals(Option<A> other) =>
      isSome == other.isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, other.value));
    public override bool Equals(object obj) => obj is Option<A> o && Equals(o);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) : 0;
    public static bool operator ==(Option<A> a, Option<A> b) => a.Equals(b);
    public static bool operator !=(Option<A> a, Option<A> b) => !a.Equals(b);
    /// <summary>
    /// Lets Option.None or F.none_ be assigned or returned where any Option&lt;A&gt; is expected.
    /// </summary>
    public static implicit operator Option<A>(None _) => None;
    /// <summary><c>a || b</c> is a when it is Some, else b.</summary>
    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    /// <summary>
    /// Together with operator |, these make a || b evaluate b only when a is None, and let an
    /// option stand as an if condition.
    /// </summary>
    public static bool operator true(Option<A> o) => o.isSome;
    public static bool operator false(Option<A> o) => o.isNone;

    public override string ToString() => isSome ? $"Some({value})" : "None";

    /// <summary>
    /// Yields the value once for Some and nothing for None, so foreach and LINQ treat the option as
    /// a list of zero or one element.
    /// </summary>
    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public static class OptionExts {
    /// <summary>
    /// Wraps any value, null included; opt below gives None for null or a destroyed Unity object.
    /// </summary>
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    public static A getOrNull<A>(this Option<A> opt) where A : class => opt.isSome ? opt.__unsafeGetValue : null;
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => Option.flatten(opt);
    public static Option<A> opt<A>(this A a) where A : class => F.opt(a);

    /// <summary>Some of the selector's value, when both the option and the binder's option are Some.</summary>
    public static Option<C> SelectMany<A, B, C>(this Option<A> opt, Fn<A, Option<B>> binder, Fn<A, B, C> selector) =>
      opt.flatMap(a => binder(a).map(b => selector(a, b)));

    /// <summary>Some(a) when b is true.</summary>
    public static Option<A> opt<A>(this bool b, A a) => b ? a.some() : F.none<A>();
    /// <summary>
    /// a is called only when b is true.
    /// </summary>
    public static Option<A> opt<A>(this bool b, Fn<A> a) => b ? a().some() : F.none<A>();
  }
}
