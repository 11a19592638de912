using System;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's regular level, by its index in the world (0 for the first level); extra levels
  /// are ExtraLevelId.
  /// </summary>
  public struct LevelId : IEquatable<LevelId> {
    public readonly int value;

    public LevelId(int value) {
      this.value = value;
    }

    public bool Equals(LevelId other) => value == other.value;
    public override bool Equals(object obj) => obj is LevelId other && Equals(other);
    public override int GetHashCode() => value;
    public override string ToString() => $"{nameof(LevelId)}({value})";

    public static bool operator ==(LevelId left, LevelId right) => left.Equals(right);
    public static bool operator !=(LevelId left, LevelId right) => !left.Equals(right);
  }
}
