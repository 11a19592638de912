/*
 * Holds one analytics event with value equality, so equal events compare and hash alike. GAClient
 * reads its optional fields into hit keys.
 */
using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.GoogleAnalytics {
  /// <summary>A Google Analytics event hit: category, then the optional action, label and value.</summary>
  public sealed class GAEvent : IEquatable<GAEvent> {
    public readonly string category;
    public readonly Option<string> action, label;
    public readonly Option<int> value;

    public GAEvent(string category, string action = null, string label = null, Option<int> value = default) {
      this.category = category;
      this.action = F.opt(action);
      this.label = F.opt(label);
      this.value = value;
    }

    /// <summary>
    /// Compares all four fields. A null other gives false rather than throwing.
    /// </summary>
    public bool Equals(GAEvent other) =>
      !ReferenceEquals(other, null) && category == other.category && action.Equals(other.action)
      && label.Equals(other.label) && value.Equals(other.value);

    public override bool Equals(object obj) => obj is GAEvent e && Equals(e);
    /// <summary>
    /// Hashes the same four fields that Equals compares, so two events that are equal also hash
    /// alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(category, action, label, value);
    public override string ToString() =>
      $"{nameof(GAEvent)}(category: {category}, action: {action}, label: {label}, value: {value})";
  }
}
