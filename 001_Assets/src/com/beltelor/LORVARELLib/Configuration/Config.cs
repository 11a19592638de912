/*
 * Reads typed values from a tree made from JSON of dictionaries, lists, strings, longs, doubles,
 * bools and nulls. parseJson builds the tree, and Config wraps one object of it together with the
 * path where that object was found. eitherGet walks dot-separated keys through nested objects and
 * hands the final value to a Parser. Base parsers check the node's type, and the int, uint and
 * float parsers add range checks on top of them. listParser and the range parsers are built from
 * those. Every error carries the ConfigPath of the failing node, and get turns errors into
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using Range = com.beltelor.LORVARELLib.Data.Range;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// One object of a parsed config document. The document is a tree as read from JSON:
  /// <see cref="Dictionary{TKey,TValue}"/> of string to object for objects, <see cref="List{T}"/>
  /// of object for lists, string, long (whole numbers), double, bool and null.
  /// </summary>
  public partial class Config : IConfig {
    public ConfigPath scope { get; }
    readonly IReadOnlyDictionary<string, object> root;

    public Config(IReadOnlyDictionary<string, object> root, ConfigPath scope) {
      this.root = root;
      this.scope = scope;
    }

    /// <summary>
    /// The key may be a path of keys separated by dots ("car-select.items-per-page"). A missing
    /// key gives what the parser gives for a missing value: an error unless it is optional.
    /// </summary>
    public Either<ConfigLookupError, A> eitherGet<A>(string key, Parser<object, A> parser) {
      var parts = key.Split('.');
      var current = root;
      var path = scope;
      for (var i = 0; i < parts.Length; i++) {
        // The path is extended before the lookup, so a missing or mistyped key is reported at its
        // full path.
        path /= parts[i];
        // parseMissing lets an optional parser turn an absent key into a value rather than an
        // error.
        if (!current.TryGetValue(parts[i], out var value)) return parser.parseMissing(path);
        if (i == parts.Length - 1) return parser.parse(path, value);
        // Example: the key "a.b" with root {"a": 5} fails here as wrongType at scope/a, expecting
        // an object; with {"a": {"b": 5}} the walk descends and 5 goes to the parser.
        if (!(value is IReadOnlyDictionary<string, object> next))
          return ConfigLookupError.wrongType(path, "object", value);
        current = next;
      }
      return ConfigLookupError.keyNotFound(path);
    }

    /// <summary>
    /// The lookup error is wrapped in a ConfigFetchException and thrown.
    /// </summary>
    public A get<A>(string key, Parser<object, A> parser) =>
      eitherGet(key, parser).fold(e => throw new ConfigFetchException(e), a => a);

    /// <summary>
    /// Through get, so any error that the opt parser does not turn into a value still throws.
    /// </summary>
    public Option<A> optGet<A>(string key, Parser<object, A> parser) => get(key, parser.opt());

    public override string ToString() => $"{nameof(Config)}({scope}, keys: [{string.Join(", ", root.Keys)}])";

    #region JSON

    /// <summary>
    /// Trailing commas are accepted, and comments are skipped rather than reported as errors.
    /// </summary>
    static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions {
      AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip
    };

    /// <summary>Reads JSON text into the config tree.</summary>
    public static Either<ConfigLookupError, object> parseJson(string json) {
      try {
        // The tree is copied out completely before the using block disposes the JsonDocument, so
        // nothing in the tree refers to the document.
        using (var doc = JsonDocument.Parse(json, jsonOptions)) return toTree(doc.RootElement);
      }
      catch (JsonException e) {
        // Malformed JSON becomes an INVALID_JSON error at the root that carries the reader's
        // message; only JsonException is caught.
        return new ConfigLookupError(ConfigLookupError.Kind.INVALID_JSON, ConfigPath.root, e.Message);
      }
    }

    /// <summary>Reads JSON text and parses its root value with the given parser.</summary>
    public static Either<ConfigLookupError, A> parseJson<A>(string json, Parser<object, A> parser) =>
      parseJson(json).flatMap(tree => parser.parse(ConfigPath.root, tree));

    static object toTree(JsonElement e) {
      switch (e.ValueKind) {
        case JsonValueKind.Object: {
          var dict = new Dictionary<string, object>();
          // When a name repeats, the indexer overwrites the earlier entry, so the last value wins.
          foreach (var p in e.EnumerateObject()) dict[p.Name] = toTree(p.Value);
          return dict;
        }
        case JsonValueKind.Array: {
          var list = new List<object>();
          foreach (var item in e.EnumerateArray()) list.Add(toTree(item));
          return list;
        }
        case JsonValueKind.String: return e.GetString();
        // Whole numbers that fit in a long stay long; anything else becomes a double. Example: 3
        // gives 3L, while 3.0, 1e2 and 2^63 give doubles, because TryGetInt64 rejects all three.
        case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object) l : e.GetDouble();
        case JsonValueKind.True: return true;
        case JsonValueKind.False: return false;
        // JSON null, and any other kind, becomes null.
        default: return null;
      }
    }

    #endregion

    #region Parsers

    static Parser<object, A> parser<A>(Fn<ConfigPath, object, Either<ConfigLookupError, A>> parse) =>
      new Parser<object, A>(parse);

    public static readonly Parser<object, IConfig> configParser = parser((path, o) =>
      o is IReadOnlyDictionary<string, object> dict
        ? Either<ConfigLookupError, IConfig>.Right(new Config(dict, path))
        : ConfigLookupError.wrongType(path, "object", o)
    );

    public static readonly Parser<object, string> stringParser = parser((path, o) =>
      o is string s ? Either<ConfigLookupError, string>.Right(s) : ConfigLookupError.wrongType(path, "string", o)
    );

    public static readonly Parser<object, bool> boolParser = parser((path, o) =>
      o is bool b ? Either<ConfigLookupError, bool>.Right(b) : ConfigLookupError.wrongType(path, "bool", o)
    );

    static readonly Parser<object, long> longParser = parser((path, o) =>
      o is long l ? Either<ConfigLookupError, long>.Right(l) : ConfigLookupError.wrongType(path, "integer", o)
    );

    /// <summary>
    /// Only JSON integers reach this check. Example: 3000000000 fails as out of the int range, and
    /// 2.5 fails earlier as a wrong type, not an integer.
    /// </summary>
    public static readonly Parser<object, int> intParser = longParser.flatMap((path, l) =>
      l >= int.MinValue && l <= int.MaxValue
        ? Either<ConfigLookupError, int>.Right((int) l)
        : ConfigLookupError.invalidValue(path, $"{l} is out of the int range")
    );

    public static readonly Parser<object, uint> uintParser = longParser.flatMap((path, l) =>
      l >= 0 && l <= uint.MaxValue
        ? Either<ConfigLookupError, uint>.Right((uint) l)
        : ConfigLookupError.invalidValue(path, $"{l} is out of the uint range")
    );

    /// <summary>
    /// Longs are accepted too, so a config value written as 5 parses as a number.
    /// </summary>
    static readonly Parser<object, double> doubleParser = parser((path, o) =>
      o is long l ? Either<ConfigLookupError, double>.Right(l)
      : o is double d ? Either<ConfigLookupError, double>.Right(d)
      : ConfigLookupError.wrongType(path, "number", o)
    );

    /// <summary>
    /// Example: 1e39 fails as out of range; values within range are narrowed to float and may lose
    /// precision.
    /// </summary>
    public static readonly Parser<object, float> floatParser = doubleParser.flatMap((path, d) =>
      Math.Abs(d) <= float.MaxValue
        ? Either<ConfigLookupError, float>.Right((float) d)
        : ConfigLookupError.invalidValue(path, $"{d.ToString(CultureInfo.InvariantCulture)} is out of the float range")
    );

    /// <summary>A list whose elements all parse; the first element that fails fails the list.</summary>
    public static Parser<object, List<A>> listParser<A>(Parser<object, A> elementParser) => parser<List<A>>((path, o) => {
      // Not a list means wrongType at the list's own path.
      if (!(o is IReadOnlyList<object> list)) return ConfigLookupError.wrongType(path, "list", o);
      var result = new List<A>(list.Count);
      for (var i = 0; i < list.Count; i++) {
        // Each element is parsed at the indexed path, so an error names the element's position in
        // the list.
        var parsed = elementParser.parse(path.indexed(i), list[i]);
        // The first failing element fails the whole list, and later elements are not parsed.
        if (parsed.isLeft) return parsed.__unsafeGetLeft;
        result.Add(parsed.__unsafeGetRight);
      }
      return result;
    });

    /// <summary>An object with "from" and "to", both inclusive.</summary>
    public static readonly Parser<object, FRange> fRangeParser = configParser.flatMapTry((path, cfg) =>
      new FRange(cfg.get("from", floatParser), cfg.get("to", floatParser))
    );

    /// <summary>An object with whole numbers "from" and "to", both inclusive.</summary>
    public static readonly Parser<object, Range> rangeParser = configParser.flatMapTry((path, cfg) =>
      new Range(cfg.get("from", intParser), cfg.get("to", intParser))
    );

    #endregion
  }
}
