/*
 * Static helpers that build options, tuples, lazy values and Try results, plus shared constants:
 * unit, an untyped None, and an IDisposable whose Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = Unit.instance;
    public static readonly None none_ = Option.None;
    public static readonly IDisposable emptyDisposable = new EmptyDisposable();

    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;
    /// <summary>None for null and for a destroyed Unity object.</summary>
    public static Option<A> opt<A>(A a) where A : class =>
      a == null || a is UnityEngine.Object o && !o ? Option<A>.None : new Option<A>(a);
    /// <summary>
    /// A nullable struct without a value gives None; one with a value gives Some of the unwrapped
    /// value.
    /// </summary>
    public static Option<A> opt<A>(A? a) where A : struct => a.HasValue ? new Option<A>(a.Value) : Option<A>.None;

    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C> t<A, B, C>(A a, B b, C c) => new Tpl<A, B, C>(a, b, c);

    public static These<A, B> these<A, B>(A a, B b) => These<A, B>.both(a, b);

    public static A i<A>(A a) => a;
    public static A identity<A>(A a) => a;
    public static bool invert(bool b) => !b;
    public static bool and2(bool a, bool b) => a && b;
    public static bool or2(bool a, bool b) => a || b;

    public static A[] emptyArray<A>() => Array.Empty<A>();
    public static A[] arr<A>(params A[] args) => args;
    public static List<A> list<A>(params A[] args) => new List<A>(args);

    public static LazyVal<A> lazy<A>(Fn<A> func) => new LazyValImpl<A>(func);

    /// <summary>
    /// The debug line is written on the first read of strict only, because the lazy value keeps its
    /// result after that.
    /// </summary>
    public static LazyVal<A> loggedLazy<A>(string name, Fn<A> func) => lazy(() => {
      if (Log.d.isDebug()) Log.d.debug($"Initializing lazy value: {name}");
      return func();
    });

    /// <summary>
    /// A throw expression typed as A, for places that need an expression of some type.
    /// </summary>
    public static A throws<A>(Exception ex) => throw ex;

    /// <summary>
    /// An exception thrown by f is caught and stored in the Try instead of propagating.
    /// </summary>
    public static Try<A> doTry<A>(Fn<A> f) {
      try { return new Try<A>(f()); }
      catch (Exception e) { return new Try<A>(e); }
    }

    /// <summary>
    /// Gives unit on success, so the action fits the value-returning overload.
    /// </summary>
    public static Try<Unit> doTry(Act action) => doTry(() => {
      action();
      return unit;
    });

    sealed class EmptyDisposable : IDisposable {
      public void Dispose() {}
    }
  }
}
