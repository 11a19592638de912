using System;

namespace com.beltelor.LORVARELLib.Utilities {
  public static class EnumUtils {
    /// <summary>Every value of the enum, in declaration order.</summary>
    public static A[] GetValues<A>() where A : Enum => (A[]) Enum.GetValues(typeof(A));
  }
}
