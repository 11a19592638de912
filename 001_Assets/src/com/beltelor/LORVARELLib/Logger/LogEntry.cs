/*
 * A log message with key/value extras, rendered as message [k1=v1, k2=v2].
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Logger {
  /// <summary>A message to log, with named extra values.</summary>
  public struct LogEntry {
    public readonly string message;
    public readonly ImmutableArray<Tpl<string, string>> extras;

    public LogEntry(string message, ImmutableArray<Tpl<string, string>> extras) {
      this.message = message;
      this.extras = extras;
    }

    public LogEntry(string message) : this(message, ImmutableArray<Tpl<string, string>>.Empty) {}

    public LogEntry withMessage(string message) => new LogEntry(message, extras);

    /// <summary>
    /// A default-initialised entry holds a default array, which cannot be used; it is swapped for
    /// Empty so f can call Add on it.
    /// </summary>
    public LogEntry withExtras(Fn<ImmutableArray<Tpl<string, string>>, ImmutableArray<Tpl<string, string>>> f) =>
      new LogEntry(message, f(extras.IsDefault ? ImmutableArray<Tpl<string, string>>.Empty : extras));

    /// <summary>
    /// IsDefaultOrEmpty covers both the default array, which cannot be enumerated, and an entry
    /// with no extras; either prints only the message.
    /// </summary>
    public override string ToString() =>
      extras.IsDefaultOrEmpty ? message : $"{message} [{string.Join(", ", extras.Select(t => $"{t._1}={t._2}"))}]";
  }
}
