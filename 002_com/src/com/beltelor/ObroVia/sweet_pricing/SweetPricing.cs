using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using SweetPricingSDK;

namespace com.beltelor.ObroVia.sweet_pricing {
  public static class SweetPricing {
    /// <summary>Starts the agent that asks the service for this player's tiers; the data describes the device.</summary>
    public static SweetPricingAgent create(ILog log, string appKey, Dictionary<string, string> deviceData) {
      if (log.isDebug()) log.debug($"Sweet pricing for {appKey}: {string.Join(", ", deviceData.Select(kv => $"{kv.Key}={kv.Value}"))}");
      return new SweetPricingAgent(appKey, deviceData);
    }
  }

  /// <summary>The sweet pricing agent and the id that the service knows the build's store by.</summary>
  public sealed class SweetPricingInit {
    public readonly SweetPricingAgent agent;
    public readonly string storeId;

    public SweetPricingInit(SweetPricingAgent agent, string storeId) {
      this.agent = agent;
      this.storeId = storeId;
    }

    /// <summary>
    /// Sweet pricing for the purchases, when at least one of them is in a sweet pricing group;
    /// a group's SKU is the tier that the service gave it, if any.
    /// </summary>
    public Option<SweetPricingInitialized> toInitialized(IAP.Store store, ImmutableArray<IAP> iaps) {
      if (!iaps.Any(iap => iap.sweetPricingGroup.isSome)) return F.none<SweetPricingInitialized>();
      var agent = this.agent;
      var storeId = this.storeId;
      return new SweetPricingInitialized(group => F.opt(agent.TierProductId(group.name, storeId))).some();
    }

    public override string ToString() => $"{nameof(SweetPricingInit)}({agent.appKey}, {storeId})";
  }

  /// <summary>The agent of the editor, which takes the tiers from the editor's settings instead of the service.</summary>
  public static class EditorSweetPricingCreator {
    /// <summary>None outside the editor, where there are no editor settings.</summary>
    public static Option<SweetPricingAgent> maybeCreateFrom(SweetPricingAgent original, ImmutableArray<IAP> iaps) =>
      F.none<SweetPricingAgent>();
  }
}
