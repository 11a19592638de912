/*
 * Checks analytics events against Firebase's naming and size rules before they are sent, and helps
 * build their parameters. Callers fill an ordered parameter dictionary, usually through param or
 * the firebaseParam extensions, which cut strings that are too long. They then call create, which
 * returns either the list of errors it found or an immutable event. IFirebaseEvent lets event
 * classes expose a name and such a dictionary. Events compare by name and by their parameters in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.firebase.analytics {
  public interface IFirebaseEvent {
    string eventName { get; }
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }

  /// <summary>
  /// An event that passed Firebase's rules: a name and parameter keys of 1 to 40 letters, digits
  /// and underscores that start with a letter and do not use a reserved prefix, at most 25
  /// parameters, and string values of at most 100 characters.
  /// </summary>
  public sealed class FirebaseEvent : IEquatable<FirebaseEvent> {
    public const int MAX_NAME_LENGTH = 40, MAX_PARAM_KEY_LENGTH = 40, MAX_PARAM_VALUE_LENGTH = 100,
      MAX_PARAMS = 25;
    static readonly ImmutableArray<string> reservedPrefixes =
      ImmutableArray.Create("firebase_", "google_", "ga_");

    /// <summary>Which part of a too long string value is kept.</summary>
    public enum Trim : byte { Start, End, StartAndEnd }

    public readonly string name;
    /// <summary>In the order they were added.</summary>
    public readonly ImmutableArray<KeyValuePair<string, OneOf<string, long, double>>> parameters;

    FirebaseEvent(string name, ImmutableArray<KeyValuePair<string, OneOf<string, long, double>>> parameters) {
      this.name = name;
      this.parameters = parameters;
    }

    /// <summary>Keeps the keys in the order they are added.</summary>
    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new OrderedDictionary<string, OneOf<string, long, double>>();

    public static Either<ImmutableList<string>, FirebaseEvent> create(
      string name, IDictionary<string, OneOf<string, long, double>> parameters
    ) {
      var errors = ImmutableList<string>.Empty;
      // validateName yields at most one error per name, the first check that name fails. Errors
      // from the name, the count and every parameter are all gathered rather than stopping at the
      // first.
      foreach (var error in validateName("event name", name, MAX_NAME_LENGTH)) errors = errors.Add(error);
      // A null dictionary is treated as an event with no parameters.
      var ps = parameters ?? createEmptyParams();
      if (ps.Count > MAX_PARAMS)
        errors = errors.Add($"Event '{name}' has {ps.Count} parameters, at most {MAX_PARAMS} are allowed");
      foreach (var kv in ps) {
        foreach (var error in validateName($"parameter key of '{name}'", kv.Key, MAX_PARAM_KEY_LENGTH))
          errors = errors.Add(error);
        // Only string values are checked. The null test comes first so the length below is never
        // read on null.
        if (kv.Value.isA && kv.Value.__unsafeGetA == null)
          errors = errors.Add($"Parameter '{kv.Key}' of '{name}' is null");
        else if (kv.Value.isA && kv.Value.__unsafeGetA.Length > MAX_PARAM_VALUE_LENGTH)
          errors = errors.Add(
            $"Parameter '{kv.Key}' of '{name}' is {kv.Value.__unsafeGetA.Length} characters long, " +
            $"at most {MAX_PARAM_VALUE_LENGTH} are allowed"
          );
      }
      // The event holds its own copy of the pairs, so later changes to the caller's dictionary do
      // not reach it.
      return errors.IsEmpty
        ? Either<ImmutableList<string>, FirebaseEvent>.Right(new FirebaseEvent(name, ps.ToImmutableArray()))
        : Either<ImmutableList<string>, FirebaseEvent>.Left(errors);
    }

    /// <summary>
    /// Checks run in this order and the first failure is returned: empty, length, first character,
    /// allowed characters, reserved prefix. Example: "ga_score" passes the first four and fails on
    /// the prefix "ga_"; "2x" fails on its first character.
    /// </summary>
    static Option<string> validateName(string what, string value, int maxLength) {
      if (string.IsNullOrEmpty(value)) return F.some($"The {what} is empty");
      if (value.Length > maxLength)
        return F.some($"The {what} '{value}' is {value.Length} characters long, at most {maxLength} are allowed");
      // Only the ASCII letters a to z and A to Z count, so a name starting with an accented letter
      // is rejected.
      if (!char.IsAsciiLetter(value[0])) return F.some($"The {what} '{value}' does not start with a letter");
      if (!value.All(c => char.IsAsciiLetterOrDigit(c) || c == '_'))
        return F.some($"The {what} '{value}' has characters other than letters, digits and '_'");
      foreach (var prefix in reservedPrefixes)
        if (value.StartsWith(prefix, StringComparison.Ordinal))
          return F.some($"The {what} '{value}' starts with the reserved prefix '{prefix}'");
      return F.none<string>();
    }

    /// <summary>
    /// Strings made here are already cut to the limit, so create's length check only catches values
    /// built some other way. A null still passes through and is reported by create.
    /// </summary>
    public static OneOf<string, long, double> param(string value, Trim trim = Trim.Start) =>
      new OneOf<string, long, double>(trimValue(value, trim));
    public static OneOf<string, long, double> param(long value) => new OneOf<string, long, double>(value);
    public static OneOf<string, long, double> param(double value) => new OneOf<string, long, double>(value);

    /// <summary>
    /// Cuts a value that is longer than Firebase allows. StartAndEnd keeps both ends and puts
    /// "..." where the middle was.
    /// </summary>
    public static string trimValue(string value, Trim trim) {
      // Null and values within the limit come back unchanged.
      if (value == null || value.Length <= MAX_PARAM_VALUE_LENGTH) return value;
      switch (trim) {
        case Trim.Start: return value.Substring(0, MAX_PARAM_VALUE_LENGTH);
        case Trim.End: return value.Substring(value.Length - MAX_PARAM_VALUE_LENGTH);
        case Trim.StartAndEnd: {
          const string gap = "...";
          // Example with the limit of 100: keep is 97 and start is (97 + 1) / 2 = 49. The result
          // is the first 49 characters, "...", and the last 48, exactly 100 in all. Start keeps
          // the first 100 characters and End the last 100.
          var keep = MAX_PARAM_VALUE_LENGTH - gap.Length;
          var start = (keep + 1) / 2;
          return value.Substring(0, start) + gap + value.Substring(value.Length - (keep - start));
        }
        default: throw new ArgumentOutOfRangeException(nameof(trim), trim, null);
      }
    }

    /// <summary>
    /// Order matters: the same pairs in another order are not equal.
    /// </summary>
    public bool Equals(FirebaseEvent other) =>
      !ReferenceEquals(other, null) && name == other.name && parameters.SequenceEqual(other.parameters);

    public override bool Equals(object obj) => obj is FirebaseEvent e && Equals(e);
    /// <summary>
    /// The hash uses only the name and the parameter count, which equal events always share.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(name, parameters.Length);

    public override string ToString() =>
      $"{nameof(FirebaseEvent)}({name}: " +
      string.Join(", ", parameters.Select(kv => $"{kv.Key}={kv.Value.fold(s => s, l => l.ToString(), d => d.ToString())}")) +
      ")";
  }

  public static class FirebaseEventExts {
    public static OneOf<string, long, double> firebaseParam(
      this string value, FirebaseEvent.Trim trim = FirebaseEvent.Trim.Start
    ) => FirebaseEvent.param(value, trim);

    public static OneOf<string, long, double> firebaseParam(this long value) => FirebaseEvent.param(value);
    public static OneOf<string, long, double> firebaseParam(this double value) => FirebaseEvent.param(value);
  }
}
