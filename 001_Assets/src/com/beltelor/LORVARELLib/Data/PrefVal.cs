/*
 * Stores typed values in Unity's PlayerPrefs. PrefValRW holds a reader and writer for each type:
 * strings and ints go straight to PlayerPrefs, uint, bool and Duration are mapped onto the int
 * one, and other types are serialized to bytes and stored as a Base64 string. PrefVal wraps a
 * reader and writer in a reactive reference: it loads the stored value, or the default, when
 * constructed and writes changes back through onChange. PrefValStorage builds a PrefVal for each
 * stored type.
 */
using System;
using System.Globalization;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>How a value is read from and written to a preference key.</summary>
  public interface IPrefValueRW<A> {
    Option<A> read(string key);
    void write(string key, A value);
  }

  public static class PrefValRW {
    public static readonly IPrefValueRW<string> str = a(
      key => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).some() : F.none<string>(), PlayerPrefs.SetString
    );

    public static readonly IPrefValueRW<int> integer = a(
      key => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).some() : F.none<int>(), PlayerPrefs.SetInt
    );

    /// <summary>
    /// unchecked keeps the bits, so uint 4,000,000,000 is stored as the int -294,967,296 and reads
    /// back unchanged.
    /// </summary>
    public static readonly IPrefValueRW<uint> uinteger = map(integer, i => unchecked((uint) i), u => unchecked((int) u));
    /// <summary>
    /// Any non-zero stored int reads as true.
    /// </summary>
    public static readonly IPrefValueRW<bool> boolean = map(integer, i => i != 0, b => b ? 1 : 0);
    public static readonly IPrefValueRW<Duration> duration = map(integer, i => new Duration(i), d => d.millis);
    public static readonly IPrefValueRW<DateTime> dateTime = custom(SerializedRW.dateTime);

    /// <summary>The value's bytes, in Base64.</summary>
    public static IPrefValueRW<A> custom<A>(ISerializedRW<A> rw) => a(
      key => str.read(key).flatMap(s => {
        // Bytes that decode but hold no value, or leave bytes over, give None with a warning; a
        // string that is not valid Base64 gives None with no warning.
        try {
          var result = rw.deserializeAll(Convert.FromBase64String(s));
          if (result.isNone) Log.d.warn($"Can't deserialize preference '{key}', using its default.");
          return result;
        }
        catch (FormatException) { return F.none<A>(); }
      }),
      (key, value) => str.write(key, Convert.ToBase64String(rw.serialize(value)))
    );

    /// <summary>
    /// Option values add a flag byte before the value, so a stored None is kept apart from a
    /// missing key.
    /// </summary>
    public static IPrefValueRW<Option<A>> opt<A>(ISerializedRW<A> rw) => custom(SerializedRW.opt(rw));

    /// <summary>
    /// Converts between the stored type and the exposed one in both directions; a missing key stays
    /// None.
    /// </summary>
    static IPrefValueRW<B> map<A, B>(IPrefValueRW<A> rw, Fn<A, B> read, Fn<B, A> write) =>
      a<B>(key => rw.read(key).map(read), (key, b) => rw.write(key, write(b)));

    static IPrefValueRW<A> a<A>(Fn<string, Option<A>> read, Act<string, A> write) => new Lambda<A>(read, write);

    sealed class Lambda<A> : IPrefValueRW<A> {
      readonly Fn<string, Option<A>> _read;
      readonly Act<string, A> _write;

      public Lambda(Fn<string, Option<A>> read, Act<string, A> write) {
        _read = read;
        _write = write;
      }

      public Option<A> read(string key) => _read(key);
      public void write(string key, A value) => _write(key, value);
    }
  }

  /// <summary>
  /// A value kept in the player's preferences under a key. A key that is not stored yet starts at
  /// the default, which is stored at once.
  /// </summary>
  public sealed class PrefVal<A> : RxRef<A> {
    public readonly string key;
    readonly IPrefValueRW<A> rw;

    /// <summary>
    /// The base gets the stored value when it reads, else the default. A key that is present but
    /// unreadable also starts at the default, but it is not overwritten here.
    /// </summary>
    public PrefVal(string key, A defaultValue, IPrefValueRW<A> rw) : base(read(key, defaultValue, rw)) {
      this.key = key;
      this.rw = rw;
      // Only a key that is absent from PlayerPrefs gets the default written.
      if (!PlayerPrefs.HasKey(key)) rw.write(key, defaultValue);
    }

    static A read(string key, A defaultValue, IPrefValueRW<A> rw) => rw.read(key).getOrElse(defaultValue);

    /// <summary>
    /// Writes each new value back under the same key.
    /// </summary>
    protected override void onChange(A newValue) => rw.write(key, newValue);

    public override string ToString() => $"PrefVal({key}: {value})";
  }

  public static class PrefVal {
    /// <summary>
    /// One shared storage that all callers use.
    /// </summary>
    public static readonly PrefValStorage player = new PrefValStorage();
  }

  public sealed class PrefValStorage {
    public PrefVal<A> create<A>(string key, A defaultValue, IPrefValueRW<A> rw) => new PrefVal<A>(key, defaultValue, rw);

    public PrefVal<bool> boolean(string key, bool defaultValue = false) => create(key, defaultValue, PrefValRW.boolean);
    public PrefVal<int> integer(string key, int defaultValue = 0) => create(key, defaultValue, PrefValRW.integer);
    public PrefVal<uint> uinteger(string key, uint defaultValue = 0) => create(key, defaultValue, PrefValRW.uinteger);
    public PrefVal<string> str(string key, string defaultValue = "") => create(key, defaultValue, PrefValRW.str);
    public PrefVal<DateTime> dateTime(string key, DateTime defaultValue) => create(key, defaultValue, PrefValRW.dateTime);
    public PrefVal<Duration> duration(string key, Duration defaultValue) => create(key, defaultValue, PrefValRW.duration);
    public PrefVal<A> custom<A>(string key, A defaultValue, ISerializedRW<A> rw) => create(key, defaultValue, PrefValRW.custom(rw));
  }
}
