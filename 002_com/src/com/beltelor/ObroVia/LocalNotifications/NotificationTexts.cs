/*
 * A serializable title-and-text pair compared by value. Two pairs are equal when both strings
 * match exactly, with nulls equal to nulls. The hash combines both strings, so equal pairs hash
 * alike.
 */
using System;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>What a notification says: its title and its text.</summary>
  [Serializable]
  public struct NotificationTexts : IEquatable<NotificationTexts> {
    public string title, text;

    public NotificationTexts(string title, string text) {
      this.title = title;
      this.text = text;
    }

    public bool Equals(NotificationTexts other) => title == other.title && text == other.text;
    public override bool Equals(object obj) => obj is NotificationTexts t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(title, text);
    public override string ToString() => $"{nameof(NotificationTexts)}({title}: {text})";
  }
}
