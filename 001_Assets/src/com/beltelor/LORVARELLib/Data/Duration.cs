/*
 * A span of time held as a whole number of milliseconds in one serialized int, and read from
 * config as an integer of milliseconds. Arithmetic and comparison work on that int, and fractional
 * results are truncated toward zero, except in fromSeconds(float), which rounds. Extension methods
 * on int and float build values such as 5.seconds() or 2.minutes().
 */
using System;
using com.beltelor.LORVARELLib.Configuration;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  [Serializable]
  public struct Duration : IEquatable<Duration>, IComparable<Duration> {
    public static readonly Duration zero = new Duration(0);
    /// <summary>A whole number of milliseconds.</summary>
    public static readonly Config.Parser<object, Duration> configParser = Config.intParser.map(ms => new Duration(ms));

    /// <summary>
    /// The only state; Unity serializes it, and the default struct is a zero duration.
    /// </summary>
    [SerializeField] int _millis;
    public int millis => _millis;

    public Duration(int millis) { _millis = millis; }
    /// <summary>
    /// The cast truncates TotalMilliseconds, so 1.9 ms gives 1 ms.
    /// </summary>
    public Duration(TimeSpan timeSpan) : this((int) timeSpan.TotalMilliseconds) {}

    public static Duration fromSeconds(int seconds) => new Duration(seconds * 1000);
    /// <summary>
    /// Rounds to the nearest millisecond, so 1.5f seconds gives 1500 ms.
    /// </summary>
    public static Duration fromSeconds(float seconds) => new Duration((int) Math.Round(seconds * 1000));

    public float seconds => _millis / 1000f;
    public TimeSpan toTimeSpan => TimeSpan.FromMilliseconds(_millis);

    public static Duration operator +(Duration a, Duration b) => new Duration(a._millis + b._millis);
    public static Duration operator -(Duration a, Duration b) => new Duration(a._millis - b._millis);
    public static Duration operator *(Duration a, int b) => new Duration(a._millis * b);
    /// <summary>
    /// The cast truncates toward zero: 10 ms * 0.15f is 1.5, which gives 1 ms.
    /// </summary>
    public static Duration operator *(Duration a, float b) => new Duration((int) (a._millis * b));
    /// <summary>
    /// Truncated the same way: 7 ms / 2f is 3.5, which gives 3 ms.
    /// </summary>
    public static Duration operator /(Duration a, float b) => new Duration((int) (a._millis / b));
    public static bool operator <(Duration a, Duration b) => a._millis < b._millis;
    public static bool operator >(Duration a, Duration b) => a._millis > b._millis;
    public static bool operator <=(Duration a, Duration b) => a._millis <= b._millis;
    public static bool operator >=(Duration a, Duration b) => a._millis >= b._millis;
    public static bool operator ==(Duration a, Duration b) => a._millis == b._millis;
    public static bool operator !=(Duration a, Duration b) => a._millis != b._millis;
    public static DateTime operator +(DateTime a, Duration b) => a.AddMilliseconds(b._millis);
    public static DateTime operator -(DateTime a, Duration b) => a.AddMilliseconds(-b._millis);
    public static implicit operator TimeSpan(Duration d) => d.toTimeSpan;

    /// <summary>
    /// On a tie this returns this; both hold the same millis, so the result is the same.
    /// </summary>
    public Duration max(Duration other) => _millis >= other._millis ? this : other;
    public Duration min(Duration other) => _millis <= other._millis ? this : other;

    public int CompareTo(Duration other) => _millis.CompareTo(other._millis);
    public bool Equals(Duration other) => _millis == other._millis;
    public override bool Equals(object obj) => obj is Duration d && Equals(d);
    /// <summary>
    /// The millis are the hash, which keeps it consistent with Equals.
    /// </summary>
    public override int GetHashCode() => _millis;
    public override string ToString() => $"{nameof(Duration)}({_millis}ms)";
  }

  public static class DurationExts {
    public static Duration millis(this int v) => new Duration(v);
    public static Duration seconds(this int v) => Duration.fromSeconds(v);
    public static Duration seconds(this float v) => Duration.fromSeconds(v);
    public static Duration second(this int v) => Duration.fromSeconds(v);
    public static Duration second(this float v) => Duration.fromSeconds(v);
    public static Duration minutes(this int v) => new Duration(v * 60 * 1000);
    public static Duration hours(this int v) => new Duration(v * 60 * 60 * 1000);
    /// <summary>
    /// Int multiplication: 24 days is 2,073,600,000 ms, just under int.MaxValue, so 24 is the
    /// largest whole day count that fits.
    /// </summary>
    public static Duration days(this int v) => new Duration(v * 24 * 60 * 60 * 1000);
    public static Duration toDuration(this TimeSpan ts) => new Duration(ts);
  }
}
