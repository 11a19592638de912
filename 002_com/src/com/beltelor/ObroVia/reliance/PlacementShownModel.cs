/*
 * Keeps an immutable per-day tally of how often a placement was shown, reckoned by local calendar
 * date. watched() returns a new copy stamped with the current time, limitReached checks the tally
 * against a daily cap, and rw stores both fields.
 */
using System;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.reliance {
  public struct PlacementShownModel : IEquatable<PlacementShownModel> {
    private readonly DateTime lastTimeWasShown;
    private readonly uint timesShown;

    /// <summary>
    /// DateTime.MinValue is never today, so this starting value is never at its limit and its first
    /// watched() gives a tally of 1.
    /// </summary>
    public static PlacementShownModel a => new PlacementShownModel(DateTime.MinValue, 0);

    /// <summary>
    /// The tally restarts each day: last shown yesterday with 5 gives 1, while last shown today
    /// with 2 gives 3.
    /// </summary>
    public PlacementShownModel watched() =>
      new PlacementShownModel(
        DateTime.Now,
        lastTimeWasShown.Date != DateTime.Now.Date ? 1 : timesShown + 1
      );

    /// <summary>
    /// A tally from an earlier day never counts, so no reset is needed before checking; 3 shows
    /// today with count 3 returns true.
    /// </summary>
    public bool limitReached(uint count) =>
      lastTimeWasShown.Date == DateTime.Now.Date && timesShown >= count;

    public static ISerializedRW<PlacementShownModel> rw =>
      SerializedRW.and(
        SerializedRW.dateTime, SerializedRW.uInteger,
        (a, b) => new PlacementShownModel(a, b),
        p => p.lastTimeWasShown, p => p.timesShown
      );

    public PlacementShownModel(DateTime lastTimeWasShown, uint timesShown) {
      this.lastTimeWasShown = lastTimeWasShown;
      this.timesShown = timesShown;
    }

    public override string ToString() => $"{nameof(PlacementShownModel)}(" +
      $"{nameof(lastTimeWasShown)}: {lastTimeWasShown}, " +
      $"{nameof(timesShown)}: {timesShown})";

    public override int GetHashCode() {
      unchecked {
        int hashCode = lastTimeWasShown.GetHashCode();
        hashCode = (hashCode * 397) ^ (int) timesShown;
        return hashCode;
      }
    }

    public bool Equals(PlacementShownModel other) =>
      lastTimeWasShown.Equals(other.lastTimeWasShown) && timesShown == other.timesShown;

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is PlacementShownModel && Equals((PlacementShownModel) obj);
    }

    public static bool operator ==(PlacementShownModel left, PlacementShownModel right) => left.Equals(right);
    public static bool operator !=(PlacementShownModel left, PlacementShownModel right) => !left.Equals(right);
  }
}
