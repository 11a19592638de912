/*
 * Number conversions that clamp to the target range instead of wrapping, a remainder that is never
 * negative, an eager builder over a count, and a color copy with a new alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class NumberExts {
    public static int toIntClamped(this long a) => a > int.MaxValue ? int.MaxValue : a < int.MinValue ? int.MinValue : (int) a;
    /// <summary>
    /// NaN gives 0; 3e9f is above int.MaxValue and gives int.MaxValue.
    /// </summary>
    public static int toIntClamped(this float a) =>
      float.IsNaN(a) ? 0 : a >= int.MaxValue ? int.MaxValue : a <= int.MinValue ? int.MinValue : (int) a;
    public static uint toUIntClamped(this int a) => a < 0 ? 0u : (uint) a;
    public static uint toUIntClamped(this long a) => a < 0 ? 0u : a > uint.MaxValue ? uint.MaxValue : (uint) a;
    public static long toLong(this int a) => a;

    /// <summary>The remainder that is never negative: -1.modPositive(3) is 2.</summary>
    public static int modPositive(this int a, int b) {
      var r = a % b;
      // With a negative divisor the result is positive too: -1 % -3 is -1, and adding 3 gives 2. A
      // zero divisor throws.
      return r < 0 ? r + Math.Abs(b) : r;
    }
  }

  public static class UIntExts {
    public static int toIntClamped(this uint a) => a > int.MaxValue ? int.MaxValue : (int) a;

    /// <summary>count values, made by calling create with 0, 1, ... count - 1.</summary>
    public static IEnumerable<A> fromImperative<A>(this uint count, Fn<uint, A> create) {
      // Every value is created before returning, not during enumeration; a count of 0 gives an
      // empty array.
      var result = new A[count];
      for (var i = 0u; i < count; i++) result[i] = create(i);
      return result;
    }
  }

  public static class UnityValueExts {
    public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
  }
}
