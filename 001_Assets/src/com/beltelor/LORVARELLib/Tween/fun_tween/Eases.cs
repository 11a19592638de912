/*
 * Ease functions that map a time fraction p to progress: each gives 0 at p = 0 and about 1 at p =
 * 1, while backOut and elasticOut go past 1 on the way.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Maps the fraction of a tween's time that has passed (0 to 1) to its progress.</summary>
  public delegate float Ease(float p);

  /// <summary>Robert Penner's easing equations.</summary>
  public static class Eases {
    public static readonly Ease linear = p => p;

    public static readonly Ease quadIn = p => p * p;
    public static readonly Ease quadOut = p => -p * (p - 2);
    /// <summary>
    /// Both halves give 0.5 at p = 0.5, so the curve has no jump.
    /// </summary>
    public static readonly Ease quadInOut = p => p < 0.5f ? 2 * p * p : -2 * p * p + 4 * p - 1;

    public static readonly Ease cubicOut = p => {
      var f = p - 1;
      return f * f * f + 1;
    };

    public static readonly Ease quartIn = p => p * p * p * p;

    public static readonly Ease sineIn = p => 1 - Mathf.Cos(p * Mathf.PI / 2);

    /// <summary>
    /// The Pow term alone gives about 0.999 at p = 1 (1 - 2^-10), so 1 is returned there.
    /// </summary>
    public static readonly Ease expoOut = p => p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);

    const float backOvershoot = 1.70158f;

    public static readonly Ease backOut = p => {
      var f = p - 1;
      // Overshoots, e.g. about 1.088 at p = 0.5.
      return f * f * ((backOvershoot + 1) * f + backOvershoot) + 1;
    };

    const float elasticPeriod = 0.3f;

    public static readonly Ease elasticOut = p => {
      if (p <= 0) return 0;
      if (p >= 1) return 1;
      return Mathf.Pow(2, -10 * p) * Mathf.Sin((p - elasticPeriod / 4) * (2 * Mathf.PI) / elasticPeriod) + 1;
    };

    public static readonly Ease bounceOut = p => {
      // 7.5625 is 2.75 squared, so this arc reaches 1 at p = 1/2.75. Each later arc is centered in
      // its range, dips to 0.75, 0.9375 or 0.984375, and is back at 1 at its edges.
      if (p < 1 / 2.75f) return 7.5625f * p * p;
      if (p < 2 / 2.75f) {
        p -= 1.5f / 2.75f;
        return 7.5625f * p * p + 0.75f;
      }
      if (p < 2.5f / 2.75f) {
        p -= 2.25f / 2.75f;
        return 7.5625f * p * p + 0.9375f;
      }
      p -= 2.625f / 2.75f;
      return 7.5625f * p * p + 0.984375f;
    };
  }
}
