using System;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia {
  public static class ObroViaAnalytics {
    /// <summary>
    /// A number from 0 to int.MaxValue drawn once per install and kept in the preferences, so a
    /// player stays in the same split of an experiment: below int.MaxValue / 2 is one half.
    /// </summary>
    public static readonly PrefVal<int> segment =
      PrefVal.player.integer("obrovia-analytics-segment", Random.Shared.Next());

    /// <summary>The id that the analytics services know this install by, made once per install.</summary>
    public static readonly PrefVal<string> clientId =
      PrefVal.player.str("obrovia-analytics-client-id", Guid.NewGuid().ToString());
  }
}
