using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace com.beltelor.LORVARELLib.Utilities {
  public static class ImmutableArrayUnsafe {
    /// <summary>
    /// Wraps the array without copying it. The caller gives the array up: changing it afterwards
    /// changes the immutable array.
    /// </summary>
    public static ImmutableArray<A> createByMove<A>(A[] array) => ImmutableCollectionsMarshal.AsImmutableArray(array);
  }
}
