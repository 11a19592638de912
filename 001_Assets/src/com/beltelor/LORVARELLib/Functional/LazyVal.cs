using System;

namespace com.beltelor.LORVARELLib.Functional {
  public interface LazyVal<out A> {
    bool isCompleted { get; }
    A strict { get; }
  }

  /// <summary>Computes its value on the first read of strict and keeps it.</summary>
  public sealed class LazyValImpl<A> : LazyVal<A> {
    Fn<A> initializer;
    A obj;

    public LazyValImpl(Fn<A> initializer) { this.initializer = initializer; }

    public bool isCompleted => initializer == null;

    public A strict { get {
      if (initializer != null) {
        obj = initializer();
        initializer = null;
      }
      return obj;
    } }
  }
}
