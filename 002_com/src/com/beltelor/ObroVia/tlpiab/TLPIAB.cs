/*
 * Sells in-app purchases through the OpenIAB store plugin and tracks which of them the player
 * owns. Each purchase gets one Entry, made lazily and cached, that holds a reactive owned flag and
 * a promise for its store price. Permanent purchases keep the flag in player preferences; the
 * others keep it only in memory. Construction starts the plugin, makes entries, answers billing
 * support at once and, when supported, queries the inventory for prices and ownership. Every store
 * call uses storeSku, and purchase outcomes are reported to analytics.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using OnePF;

namespace com.beltelor.ObroVia.tlpiab {

  /// <summary>The price as the store shows it, in the player's currency.</summary>
  public struct StorePrice : IEquatable<StorePrice> {
    public readonly string displayPrice, currencyCode;
    public readonly double value;

    public StorePrice(string displayPrice, double value, string currencyCode) {
      this.displayPrice = displayPrice;
      this.value = value;
      this.currencyCode = currencyCode;
    }

    public bool Equals(StorePrice other) =>
      displayPrice == other.displayPrice && value.Equals(other.value) && currencyCode == other.currencyCode;
    public override bool Equals(object obj) => obj is StorePrice p && Equals(p);
    public override int GetHashCode() => HashCode.Combine(displayPrice, value, currencyCode);
    public override string ToString() => $"{nameof(StorePrice)}({displayPrice})";
  }

  /// <summary>Whether a purchase is owned, and its price once the store tells it.</summary>
  public sealed class IAPState {
    public readonly IAP iap;
    public readonly IRxVal<bool> purchased;
    /// <summary>
    /// Completes once an inventory query returns details for the purchase's SKU.
    /// </summary>
    public readonly Future<StorePrice> storePrice;

    public IAPState(IAP iap, IRxVal<bool> purchased, Future<StorePrice> storePrice) {
      this.iap = iap;
      this.purchased = purchased;
      this.storePrice = storePrice;
    }

    public override string ToString() => $"{nameof(IAPState)}({iap}, purchased: {purchased.value}, {storePrice})";
  }

  public static class IAPStateExts {
    public static IRxVal<bool> isPurchasedBool(this IAPState state) => state.purchased;
  }

  public interface IAPStateProvider {
    IAPState getState(IAP iap);
    IRxVal<bool> isPurchased(IAP iap);
  }

  /// <summary>Billing that the store supports: purchases can be made.</summary>
  public interface ITLPSupportedIAB : IAPStateProvider {
    IAP.Store store { get; }
    /// <summary>Completes with the purchase once paid, or with why it was not.</summary>
    Future<Either<string, IAP>> purchase(IAP iap);
    /// <summary>Asks the store again what the player owns.</summary>
    void restorePurchases();
  }

  public interface ITLPIAB : IAPStateProvider {
    /// <summary>Some once the store answers that it sells here, None when it does not.</summary>
    Future<Option<ITLPSupportedIAB>> billingSupported { get; }
  }

  public sealed class TLPIABOptions {
    /// <summary>The public key of the game in each store, by store name.</summary>
    public readonly ImmutableDictionary<string, string> storeKeys;

    public TLPIABOptions(ImmutableDictionary<string, string> storeKeys) { this.storeKeys = storeKeys; }
  }

  /// <summary>
  /// In-app billing through the store. A permanent purchase stays owned once bought, also across
  /// launches; a consumable is used up at once, so it is never owned; a subscription is owned while
  /// the store says so. The SKU sold is the one sweet pricing chose for the purchase's group, if any.
  /// </summary>
  public sealed class TLPIAB : ITLPIAB, ITLPSupportedIAB {
    public IAP.Store store { get; }
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; }

    readonly LORVARELAnalytics analytics;
    readonly Option<SweetPricingInitialized> sweetPricing;
    readonly Dictionary<IAP, Entry> entries = new Dictionary<IAP, Entry>();

    sealed class Entry {
      public readonly IRxRef<bool> purchased;
      public readonly Promise<StorePrice> pricePromise;
      public readonly IAPState state;

      public Entry(IAP iap, IRxRef<bool> purchased) {
        this.purchased = purchased;
        state = new IAPState(iap, purchased, Future<StorePrice>.async(out pricePromise));
      }
    }

    TLPIAB(
      LORVARELAnalytics analytics, TLPIABOptions options, IEnumerable<IAP> iaps,
      Option<SweetPricingInitialized> sweetPricing, IAP.Store store
    ) {
      this.analytics = analytics;
      this.sweetPricing = sweetPricing;
      this.store = store;
      // The immutable key map is copied into a plain dictionary for the plugin's options.
      OpenIAB.init(new Options { storeKeys = options.storeKeys.ToDictionary(kv => kv.Key, kv => kv.Value) });
      // Entries are made up front because restorePurchases walks only existing entries. A purchase
      // first seen later gets its price and owned state only on the next restore.
      foreach (var iap in iaps) entry(iap);
      // Already complete when the constructor returns; Some holds this same object as the
      // supported billing.
      billingSupported = Future.successful(
        OpenIAB.IsBillingSupported ? ((ITLPSupportedIAB) this).some() : F.none<ITLPSupportedIAB>()
      );
      if (OpenIAB.IsBillingSupported) restorePurchases();
    }

    public static ITLPIAB create(
      LORVARELAnalytics analytics, TLPIABOptions options, ImmutableArray<IAP> iaps,
      Option<SweetPricingInitialized> sweetPricing, IAP.Store store
    ) => new TLPIAB(analytics, options, iaps, sweetPricing, store);

    /// <summary>
    /// Falls back to uniqueId when the purchase has no group, sweet pricing is absent or the group
    /// got no tier. Example: a purchase in a group whose tier is "gems_t2" is queried, bought and
    /// reported as "gems_t2".
    /// </summary>
    public string storeSku(IAP iap) =>
      iap.sweetPricingGroup.flatMap(group => sweetPricing.flatMap(sp => sp.skuFor(group))).getOrElse(iap.uniqueId);

    Entry entry(IAP iap) {
      if (entries.TryGetValue(iap, out var existing)) return existing;
      // Permanent ownership is stored under a key built from uniqueId, not the store SKU, so it
      // does not depend on the tier. Other kinds start as not owned on every launch.
      var purchased = iap.kind == IAP.Kind.Permanent
        ? (IRxRef<bool>) PrefVal.player.boolean($"tlpiab-owned-{iap.uniqueId}", false)
        : RxRef.a(false);
      var created = new Entry(iap, purchased);
      entries[iap] = created;
      return created;
    }

    public IAPState getState(IAP iap) => entry(iap).state;
    public IRxVal<bool> isPurchased(IAP iap) => entry(iap).purchased;

    public void restorePurchases() {
      // One query asks for every known entry's SKU, so only purchases whose entry already exists
      // are checked.
      var inventory = OpenIAB.queryInventory(entries.Keys.Select(storeSku).ToArray());
      foreach (var kv in entries) {
        var sku = storeSku(kv.Key);
        var details = inventory.GetSkuDetails(sku);
        // A SKU the store returns no details for leaves its price future waiting.
        if (details != null)
          kv.Value.pricePromise.tryComplete(new StorePrice(details.Price, details.PriceValue, details.CurrencyCode));
        var owned = inventory.HasPurchase(sku);
        // A permanent purchase is only ever switched to owned, never back. A subscription follows
        // the store on each restore. An owned consumable is consumed and its flag stays false.
        switch (kv.Key.kind) {
          case IAP.Kind.Permanent:
            if (owned) kv.Value.purchased.value = true;
            break;
          case IAP.Kind.Subscription:
            kv.Value.purchased.value = owned;
            break;
          case IAP.Kind.Consumable:
            if (owned) OpenIAB.consumeProduct(inventory.GetPurchase(sku));
            break;
        }
      }
    }

    public Future<Either<string, IAP>> purchase(IAP iap) {
      var e = entry(iap);
      var sku = storeSku(iap);
      // Consumables skip this check. A permanent purchase or subscription already marked owned
      // returns Left at once without contacting the store.
      if (iap.kind != IAP.Kind.Consumable && e.purchased.value)
        return Future.successful(Either<string, IAP>.Left($"{iap} is already owned"));
      var result = Future<Either<string, IAP>>.async(out var promise);
      OpenIAB.purchaseProduct(
        sku,
        bought => {
          // A bought consumable is consumed at once and its flag stays false. Any other kind is
          // marked owned, which for a permanent purchase is also saved in preferences.
          if (iap.kind == IAP.Kind.Consumable) OpenIAB.consumeProduct(bought);
          else e.purchased.value = true;
          analytics.report(new AE_TLPIABPurchase(sku, true));
          promise.complete(Either<string, IAP>.Right(iap));
        },
        (code, message) => {
          // The failure is logged only when info logging is on, but it is always reported and
          // completed as Left with the store's message.
          if (Log.d.isInfo()) Log.d.info($"{nameof(TLPIAB)}: {sku} not bought ({code}): {message}");
          analytics.report(new AE_TLPIABPurchase(sku, false));
          promise.complete(Either<string, IAP>.Left(message));
        }
      );
      return result;
    }

    public override string ToString() => $"{nameof(TLPIAB)}({store}, {entries.Count} purchases)";
  }

  /// <summary>
  /// Sent to both Firebase and Flurry with the same two values; success goes as the text "True" or
  /// "False".
  /// </summary>
  public sealed class AE_TLPIABPurchase : IFirebaseEvent, IFlurryEvent {
    public readonly string sku;
    public readonly bool success;

    public AE_TLPIABPurchase(string sku, bool success) {
      this.sku = sku;
      this.success = success;
    }

    public string eventName => "tlpiab_purchase";

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("sku", sku.firebaseParam());
      ps.Add("success", success.ToString().firebaseParam());
      return ps;
    }

    public IDictionary<string, string> flurryParams() {
      var ps = FlurryEvent.createEmptyParams();
      ps.Add("sku", sku);
      ps.Add("success", success.ToString());
      return ps;
    }

    public override string ToString() => $"{nameof(AE_TLPIABPurchase)}({sku}, {success})";
  }
}
