using System;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.sweet_pricing {
  /// <summary>
  /// The price tiers that the sweet pricing service chose for this player: for a group, the SKU to
  /// sell instead of the purchase's own.
  /// </summary>
  public sealed class SweetPricingInitialized {
    readonly Fn<SweetPricingGroup, Option<string>> tierSku;

    public SweetPricingInitialized(Fn<SweetPricingGroup, Option<string>> tierSku) { this.tierSku = tierSku; }

    public Option<string> skuFor(SweetPricingGroup group) => tierSku(group);
  }
}
