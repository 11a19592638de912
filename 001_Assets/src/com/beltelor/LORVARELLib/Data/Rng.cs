using System;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>
  /// An immutable seeded random number generator. Each draw gives a number and the generator to
  /// draw the next one from, through a ref parameter: <c>var i = rng.nextInt(ref rng);</c>. The
  /// same seed gives the same numbers.
  /// </summary>
  [Serializable]
  public readonly struct Rng {
    public readonly ulong state;

    public Rng(ulong seed) { state = seed; }

    /// <summary>Seeded from the clock.</summary>
    public static Rng now => new Rng((ulong) DateTime.Now.Ticks);

    // SplitMix64: any state, zero included, gives a well mixed output.
    ulong next(out Rng newState) {
      var s = unchecked(state + 0x9E3779B97F4A7C15UL);
      newState = new Rng(s);
      var z = s;
      z = unchecked((z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL);
      z = unchecked((z ^ (z >> 27)) * 0x94D049BB133111EBUL);
      return z ^ (z >> 31);
    }

    public int nextInt(ref Rng newState) {
      var r = next(out var ns);
      newState = ns;
      return unchecked((int) r);
    }

    /// <summary>Within the range, both ends included.</summary>
    public int nextIntInRange(Range range, ref Rng newState) {
      var r = next(out var ns);
      newState = ns;
      var span = (ulong) ((long) range.to - range.from + 1);
      return span == 0 ? range.from : (int) (range.from + (long) (r % span));
    }

    public int nextIntInRange(Range range) {
      var rng = this;
      return rng.nextIntInRange(range, ref rng);
    }

    /// <summary>From 0 (included) to 1 (excluded).</summary>
    public float nextFloat(ref Rng newState) {
      var r = next(out var ns);
      newState = ns;
      return (r >> 40) / (float) (1UL << 24);
    }

    public float nextFloat() {
      var rng = this;
      return rng.nextFloat(ref rng);
    }

    public float nextFloatInRange(FRange range, ref Rng newState) =>
      range.from + nextFloat(ref newState) * (range.to - range.from);

    public override string ToString() => $"{nameof(Rng)}({state})";
  }
}
