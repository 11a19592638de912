using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia {
  public partial class ObroVia {
    /// <summary>Whether the ad networks' callbacks are written to the log, switched on for debugging.</summary>
    public static readonly PrefVal<bool> adNetworkLogging = PrefVal.player.boolean("obrovia-ad-network-logging", false);
  }
}
