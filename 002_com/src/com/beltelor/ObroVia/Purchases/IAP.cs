using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Purchases {
  /// <summary>A price in cents of the game's base currency, as set in the game's data.</summary>
  [Serializable]
  public struct Price : IEquatable<Price> {
    [SerializeField] int _cents;

    public int cents => _cents;

    public Price(int cents) {
      if (cents < 0) throw new ArgumentOutOfRangeException(nameof(cents), cents, "A price is not negative");
      _cents = cents;
    }

    public bool Equals(Price other) => _cents == other._cents;
    public override bool Equals(object obj) => obj is Price p && Equals(p);
    public override int GetHashCode() => _cents;
    public override string ToString() => $"{_cents / 100}.{_cents % 100:00}";
  }

  /// <summary>What the store shows for a purchase.</summary>
  [Serializable]
  public class IAPListing {
    public string title = "", description = "";

    public override string ToString() => $"{nameof(IAPListing)}({title})";
  }

  /// <summary>
  /// Something the player can buy with money, known to the store by its SKU. Permanent purchases
  /// are owned for good; consumables can be bought again; subscriptions last while they are paid.
  /// </summary>
  [Serializable]
  public abstract class IAP {
    public enum StoreKind : byte { Android, Apple, Amazon, CafeBazaar }

    /// <summary>The store that the build sells through.</summary>
    public abstract class Store : IEquatable<Store> {
      public abstract StoreKind storeKind { get; }
      public bool Equals(Store other) => !ReferenceEquals(other, null) && storeKind == other.storeKind;
      public override bool Equals(object obj) => obj is Store s && Equals(s);
      public override int GetHashCode() => (int) storeKind;
      public override string ToString() => GetType().Name;
    }

    public sealed class GooglePlayStore : Store {
      public static readonly GooglePlayStore instance = new GooglePlayStore();
      public override StoreKind storeKind => StoreKind.Android;
    }

    public sealed class AppleStore : Store {
      public static readonly AppleStore instance = new AppleStore();
      public override StoreKind storeKind => StoreKind.Apple;
    }

    public sealed class AmazonStore : Store {
      public static readonly AmazonStore instance = new AmazonStore();
      public override StoreKind storeKind => StoreKind.Amazon;
    }

    public sealed class CafeBazaarStore : Store {
      public static readonly CafeBazaarStore instance = new CafeBazaarStore();
      public override StoreKind storeKind => StoreKind.CafeBazaar;
    }

    public enum Kind : byte { Permanent, Consumable, Subscription }

    [SerializeField] IAPListing _listing = new IAPListing();
    [SerializeField] Price _price;
    [SerializeField] string _sku = "";
    [SerializeField] bool _onPurchaseDisablesAds;
    [SerializeField] SweetPricingGroupOption _sweetPricingGroup = new SweetPricingGroupOption();

    protected IAP(IAPListing listing, Price price, string sku, bool onPurchaseDisablesAds, Option<SweetPricingGroup> sweetPricingGroup) {
      _listing = listing;
      _price = price;
      _sku = sku;
      _onPurchaseDisablesAds = onPurchaseDisablesAds;
      _sweetPricingGroup = new SweetPricingGroupOption(sweetPricingGroup);
    }

    protected IAP() {}

    public abstract Kind kind { get; }
    public IAPListing listing => _listing;
    /// <summary>The store's id of the purchase; the same in every store.</summary>
    public string uniqueId => _sku;
    public bool onPurchaseDisablesAds => _onPurchaseDisablesAds;
    public Option<SweetPricingGroup> sweetPricingGroup => _sweetPricingGroup.value;

    /// <summary>The price set in the game's data, shown until the store tells its own.</summary>
    public Price price(StoreKind store) => _price;

    public IEnumerable<string> validationErrors() {
      if (string.IsNullOrWhiteSpace(_sku)) yield return $"{GetType().Name} has no SKU";
      if (_listing == null || string.IsNullOrWhiteSpace(_listing.title)) yield return $"{GetType().Name} ({_sku}) has no title";
    }

    /// <summary>Logs what is wrong with the purchase's settings.</summary>
    public void onValidate() {
      foreach (var error in validationErrors()) Log.d.error(error);
    }

    public override string ToString() => $"{GetType().Name}({_sku}, {_price})";
  }

  /// <summary>Owned for good once bought; by default it also turns the ads off.</summary>
  [Serializable]
  public class PermanentIAP : IAP {
    public PermanentIAP(IAPListing listing, Price price, string sku, Option<SweetPricingGroup> sweetPricingGroup)
      : base(listing, price, sku, onPurchaseDisablesAds: true, sweetPricingGroup) {}

    public PermanentIAP() {}

    public override Kind kind => Kind.Permanent;
  }

  /// <summary>Used up when bought, so it can be bought again.</summary>
  [Serializable]
  public class ConsumableIAP : IAP {
    public ConsumableIAP(IAPListing listing, Price price, string sku, Option<SweetPricingGroup> sweetPricingGroup)
      : base(listing, price, sku, onPurchaseDisablesAds: false, sweetPricingGroup) {}

    public ConsumableIAP() {}

    public override Kind kind => Kind.Consumable;
  }

  /// <summary>Owned while it is paid for; sold on Google Play only.</summary>
  [Serializable]
  public class SubscriptionIAP : IAP {
    public static class GooglePlay {
      public enum BillingPeriod : byte { Weekly, Monthly, ThreeMonths, SixMonths, Yearly }
    }

    [SerializeField] GooglePlay.BillingPeriod _billingPeriod;

    public SubscriptionIAP(
      IAPListing listing, Price price, string sku, GooglePlay.BillingPeriod billingPeriod
    ) : base(listing, price, sku, onPurchaseDisablesAds: true, F.none<SweetPricingGroup>()) {
      _billingPeriod = billingPeriod;
    }

    public SubscriptionIAP() {}

    public GooglePlay.BillingPeriod billingPeriod => _billingPeriod;
    public override Kind kind => Kind.Subscription;
  }

  /// <summary>A purchase with the key that the game knows it by, before the store has confirmed it.</summary>
  public struct UnvalidatedIAP : IEquatable<UnvalidatedIAP> {
    public readonly string key;
    public readonly IAP iap;

    public UnvalidatedIAP(string key, IAP iap) {
      this.key = key;
      this.iap = iap;
    }

    public UnvalidatedIAP withPrefix(string prefix) => new UnvalidatedIAP(prefix + key, iap);

    public bool Equals(UnvalidatedIAP other) => key == other.key && Equals(iap, other.iap);
    public override bool Equals(object obj) => obj is UnvalidatedIAP u && Equals(u);
    public override int GetHashCode() => HashCode.Combine(key, iap);
    public override string ToString() => $"{nameof(UnvalidatedIAP)}({key}: {iap})";
  }
}
