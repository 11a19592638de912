/*
 * Describes where and why a config lookup failed. ConfigPath is an immutable list of key and index
 * segments: / and indexed append to it, Equals compares it segment by segment, and ToString prints
 * it with dots between keys. ConfigLookupError pairs a Kind with such a path and a message, and
 * its factory methods fill in the message. ConfigFetchException carries an error out of a throwing
 * getter, so that a parser can turn it back into the same error.
 */
using System;
using System.Collections.Immutable;
using System.Text;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// Where a value sits in a config document: the keys and list indexes from the root.
  /// </summary>
  public struct ConfigPath : IEquatable<ConfigPath> {
    public static readonly ConfigPath root = new ConfigPath(ImmutableList<string>.Empty);

    /// <summary>
    /// A default(ConfigPath) leaves this null; segments reads that as empty, so the default value
    /// equals and prints like root.
    /// </summary>
    readonly ImmutableList<string> _segments;

    ConfigPath(ImmutableList<string> segments) { _segments = segments; }

    /// <summary>Keys are kept as they are; list indexes are kept as "[i]".</summary>
    public ImmutableList<string> segments => _segments ?? ImmutableList<string>.Empty;
    public bool isRoot => segments.IsEmpty;

    public static ConfigPath operator /(ConfigPath path, string key) => new ConfigPath(path.segments.Add(key));
    public ConfigPath indexed(int index) => new ConfigPath(segments.Add($"[{index}]"));

    public bool Equals(ConfigPath other) {
      var a = segments;
      var b = other.segments;
      if (a.Count != b.Count) return false;
      // Segments are compared by value and in order with string ==, which is ordinal and
      // case-sensitive.
      for (var i = 0; i < a.Count; i++) if (a[i] != b[i]) return false;
      return true;
    }

    public override bool Equals(object obj) => obj is ConfigPath p && Equals(p);

    public override int GetHashCode() {
      var hash = 0;
      // Order matters here, so ["a","b"] and ["b","a"] usually hash differently; root hashes to 0.
      foreach (var s in segments) hash = hash * 397 ^ s.GetHashCode();
      return hash;
    }

    /// <summary>For example "car-select.new-car-unlocking" or "screens[2]"; "(root)" for the root.</summary>
    public override string ToString() {
      if (isRoot) return "(root)";
      var sb = new StringBuilder();
      foreach (var s in segments) {
        // A dot goes before each key except the first, never before an index, so
        // ["screens","[2]","title"] prints as screens[2].title.
        if (sb.Length != 0 && !s.StartsWith("[")) sb.Append('.');
        sb.Append(s);
      }
      return sb.ToString();
    }
  }

  public sealed class ConfigLookupError : IEquatable<ConfigLookupError> {
    public enum Kind : byte { KEY_NOT_FOUND, WRONG_TYPE, INVALID_VALUE, EXCEPTION, INVALID_JSON }

    public readonly Kind kind;
    public readonly ConfigPath path;
    public readonly string message;

    public ConfigLookupError(Kind kind, ConfigPath path, string message) {
      this.kind = kind;
      this.path = path;
      this.message = message;
    }

    public static ConfigLookupError keyNotFound(ConfigPath path) =>
      new ConfigLookupError(Kind.KEY_NOT_FOUND, path, "key not found");

    public static ConfigLookupError wrongType(ConfigPath path, string expected, object value) =>
      new ConfigLookupError(Kind.WRONG_TYPE, path, $"expected {expected}, got {describe(value)}");

    public static ConfigLookupError invalidValue(ConfigPath path, string message) =>
      new ConfigLookupError(Kind.INVALID_VALUE, path, message);

    public static ConfigLookupError fromException(ConfigPath path, Exception e) =>
      new ConfigLookupError(Kind.EXCEPTION, path, $"{e.GetType().Name}: {e.Message}");

    /// <summary>
    /// Names the shape of a parsed value: integers are expected as long and fractions as double,
    /// and any other type falls back to its type name. Doubles use the invariant culture, so 1.5
    /// never prints as 1,5.
    /// </summary>
    internal static string describe(object value) {
      switch (value) {
        case null: return "null";
        case string s: return $"string \"{s}\"";
        case bool b: return b ? "true" : "false";
        case long l: return $"integer {l}";
        case double d: return $"number {d.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
        case System.Collections.IList _: return "list";
        case System.Collections.IDictionary _: return "object";
        default: return value.GetType().Name;
      }
    }

    /// <summary>
    /// Two errors are equal only when kind, path (compared by segments) and message all match.
    /// </summary>
    public bool Equals(ConfigLookupError other) =>
      !ReferenceEquals(other, null) && kind == other.kind && path.Equals(other.path) && message == other.message;
    public override bool Equals(object obj) => obj is ConfigLookupError e && Equals(e);
    public override int GetHashCode() => HashCode.Combine(kind, path, message);
    public override string ToString() => $"Config error at {path}: {message}";
  }

  /// <summary>
  /// Thrown by the typed getters of <see cref="IConfig"/>; a parser built with flatMapTry turns it
  /// back into its error.
  /// </summary>
  public sealed class ConfigFetchException : Exception {
    public readonly ConfigLookupError error;

    /// <summary>
    /// The exception message is the error's ToString, for example "Config error at screens[2]: key
    /// not found".
    /// </summary>
    public ConfigFetchException(ConfigLookupError error) : base(error.ToString()) {
      this.error = error;
    }
  }
}
