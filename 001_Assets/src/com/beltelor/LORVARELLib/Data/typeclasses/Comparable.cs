using System;
namespace com.beltelor.LORVARELLib.Data.typeclasses {
  /// <summary>An order of values: negative when a1 comes first, 0 when equal, positive otherwise.</summary>
  public interface Comparable<in A> {
    int compare(A a1, A a2);
  }

  public static class Comparable {
    public static readonly Comparable<float> float_ = new Lambda<float>((a1, a2) => a1.CompareTo(a2));

    sealed class Lambda<A> : Comparable<A> {
      readonly Fn<A, A, int> _compare;
      public Lambda(Fn<A, A, int> compare) { _compare = compare; }
      public int compare(A a1, A a2) => _compare(a1, a2);
    }
  }
}
