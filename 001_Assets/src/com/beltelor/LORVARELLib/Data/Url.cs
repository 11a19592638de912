/*
 * Wraps a URL string in a value type whose equality and hash follow the string; a null url gives
 * hash 0 and equals another null one.
 */
using System;

namespace com.beltelor.LORVARELLib.Data {
  [Serializable]
  public struct Url : IEquatable<Url> {
    public readonly string url;

    public Url(string url) { this.url = url; }

    public static explicit operator string(Url u) => u.url;

    public bool Equals(Url other) => url == other.url;
    public override bool Equals(object obj) => obj is Url u && Equals(u);
    public override int GetHashCode() => url?.GetHashCode() ?? 0;
    public override string ToString() => $"{nameof(Url)}({url})";
  }
}
