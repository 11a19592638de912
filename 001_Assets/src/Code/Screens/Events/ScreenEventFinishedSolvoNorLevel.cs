/*
 * Screen event carrying a completed level's data, with value equality based only on that data. Its
 * hash is 0*397 ^ h, which is simply the levelData hash h, or 0 when levelData is null, so equal
 * events hash alike.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens.Events {
  public class ScreenEventFinishedSolvoNorLevel : ScreenEvent, System.IEquatable<ScreenEventFinishedSolvoNorLevel> {
    public readonly LevelCompletedSolvonorData levelData;

    public ScreenEventFinishedSolvoNorLevel(LevelCompletedSolvonorData levelData) {
      this.levelData = levelData;
    }
    public override string ToString() => "ScreenEventFinishedSolvoNorLevel(" + $"levelData: {levelData}" + ")";

    public override int GetHashCode() {
      var hashCode = 0;
      unchecked {hashCode = hashCode * 397 ^ (levelData == null ? 0 : levelData.GetHashCode());}
      return hashCode;
    }

    /// <summary>
    /// Returns false for null; levelData goes through static object.Equals, so two null levelData
    /// values are equal.
    /// </summary>
    public bool Equals(ScreenEventFinishedSolvoNorLevel other) =>
      !ReferenceEquals(null, other) && Equals(levelData, other.levelData);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is ScreenEventFinishedSolvoNorLevel && Equals((ScreenEventFinishedSolvoNorLevel) obj);
    }

    /// <summary>
    /// Static object.Equals handles null operands before calling the override, so two null
    /// references compare equal without recursion.
    /// </summary>
    public static bool operator ==(ScreenEventFinishedSolvoNorLevel left, ScreenEventFinishedSolvoNorLevel right) => Equals(left, right);
    public static bool operator !=(ScreenEventFinishedSolvoNorLevel left, ScreenEventFinishedSolvoNorLevel right) => !Equals(left, right);
  }
}
