/*
 * Session bookkeeping: SessionNumber counts launches in a stored player preference, and
 * LastSessionData holds when a session started and when the player was last active in it.
 * LastSessionData changes one time at a time through its with methods and is stored through a
 * serializer of two date-times.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Data {
  /// <summary>Which launch of the game this session is; 1 for the first.</summary>
  public struct SessionNumber : IEquatable<SessionNumber> {
    /// <summary>
    /// Kept in player prefs under this key; it is 0 when nothing is stored yet, so the first launch
    /// gets 1.
    /// </summary>
    static readonly PrefVal<uint> last = PrefVal.player.uinteger("obrovia-session-number", 0);

    public readonly uint no;

    public SessionNumber(uint no) { this.no = no; }

    public bool isFirst => no == 1;

    /// <summary>Counts a new session, kept across launches; call it once per launch.</summary>
    public static SessionNumber next() {
      // Increments and stores the count before reading it back, so a second call in the same
      // launch counts another session (1, then 2).
      last.value++;
      return new SessionNumber(last.value);
    }

    public bool Equals(SessionNumber other) => no == other.no;
    public override bool Equals(object obj) => obj is SessionNumber s && Equals(s);
    public override int GetHashCode() => (int) no;
    public override string ToString() => $"{nameof(SessionNumber)}({no})";
  }

  /// <summary>When the last session started and when the player was last seen active in it.</summary>
  public struct LastSessionData : IEquatable<LastSessionData> {
    public readonly DateTime lastBootup, lastActivity;

    public LastSessionData(DateTime lastBootup, DateTime lastActivity) {
      this.lastBootup = lastBootup;
      this.lastActivity = lastActivity;
    }

    public static LastSessionData now {
      get {
        // Both fields take the same local time, so a fresh value's duration is zero.
        var now = DateTime.Now;
        return new LastSessionData(now, now);
      }
    }

    /// <summary>
    /// For example, bootup at 10:00 and last activity at 10:25 gives 25 minutes.
    /// </summary>
    public TimeSpan duration => lastActivity - lastBootup;

    public LastSessionData withLastBootup(DateTime time) => new LastSessionData(time, lastActivity);
    public LastSessionData withLastActivity(DateTime time) => new LastSessionData(lastBootup, time);

    /// <summary>
    /// Writes lastBootup and then lastActivity, and reads them back in that same order.
    /// </summary>
    public static readonly ISerializedRW<LastSessionData> serializedRW = SerializedRW.and(
      SerializedRW.dateTime, SerializedRW.dateTime,
      (bootup, activity) => new LastSessionData(bootup, activity), d => d.lastBootup, d => d.lastActivity
    );

    public bool Equals(LastSessionData other) => lastBootup == other.lastBootup && lastActivity == other.lastActivity;
    public override bool Equals(object obj) => obj is LastSessionData d && Equals(d);
    public override int GetHashCode() => HashCode.Combine(lastBootup, lastActivity);
    public override string ToString() =>
      $"{nameof(LastSessionData)}({nameof(lastBootup)}: {lastBootup}, {nameof(lastActivity)}: {lastActivity})";
  }
}
