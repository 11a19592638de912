/*
 * Value type wrapping a world's string id. Two ids are equal exactly when string.Equals holds for
 * their strings, so two null values are equal too. A null value hashes to 0, and a WorldId
 * converts implicitly to its string.
 */
using System;

namespace Assets.Code {
  public struct WorldId : IEquatable<WorldId> {
    public readonly string value;

    public WorldId(string value) {
      this.value = value;
    }

    public static implicit operator string(WorldId worldId) => worldId.value;

    public override string ToString() => value;

    public bool Equals(WorldId other) => string.Equals(value, other.value);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      // Only a boxed WorldId can match; any other object, including a plain string with the same
      // text, gives false.
      return obj is WorldId && Equals((WorldId) obj);
    }

    public override int GetHashCode() => value != null ? value.GetHashCode() : 0;

    public static bool operator ==(WorldId left, WorldId right) => left.Equals(right);
    public static bool operator !=(WorldId left, WorldId right) => !left.Equals(right);
  }
}
