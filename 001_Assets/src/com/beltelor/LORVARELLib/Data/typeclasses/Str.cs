using System;

namespace com.beltelor.LORVARELLib.Data.typeclasses {
  /// <summary>How a value is shown as text.</summary>
  public interface Str<in A> {
    string s(A a);
  }

  /// <summary>A value that knows how it is shown as text.</summary>
  public interface IStr {
    string asString();
  }

  public static class Str {
    public sealed class LambdaStr<A> : Str<A> {
      readonly Fn<A, string> _s;
      public LambdaStr(Fn<A, string> s) { _s = s; }
      public string s(A a) => _s(a);
    }

    public static string s<A>(A a, Str<A> str) => str.s(a);
    public static string s(bool b) => b ? "true" : "false";
    public static string s<A>(A a) => a is IStr str ? str.asString() : a?.ToString() ?? "null";
  }
}
