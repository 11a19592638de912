// Stand-in for the Sweet Pricing SDK, the service that picks a price tier for each group of
// purchases per player: its server never answers, so no group ever has a tier and the game sells at
// its own prices.
using System;
using System.Collections.Generic;

namespace SweetPricingSDK {
  public sealed class SweetPricingAgent {
    public readonly string appKey;
    public readonly IReadOnlyDictionary<string, string> deviceData;

    public SweetPricingAgent(string appKey, IReadOnlyDictionary<string, string> deviceData) {
      this.appKey = appKey;
      this.deviceData = deviceData;
    }

    /// <summary>The tier's product id for the group in the store; null while the server has not told it.</summary>
    public string TierProductId(string groupName, string storeId) => null;
  }
}
