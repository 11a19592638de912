// Stand-in for the OpenIAB in-app billing plugin (OnePF): no store is reached from here, so
// billing is supported but no purchase is ever paid and the store tells no prices. Only a test's
// own call (SetPaidForTests, SetOwnedForTests) makes a purchase go through or a product owned.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF {
  public class Options {
    public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
  }

  public class Purchase {
    public readonly string Sku;
    public readonly string OrderId;

    public Purchase(string sku, string orderId) { Sku = sku; OrderId = orderId; }
  }

  public class SkuDetails {
    public string Sku, Price, CurrencyCode;
    public double PriceValue;
  }

  public class Inventory {
    readonly Dictionary<string, Purchase> purchases;
    readonly Dictionary<string, SkuDetails> details;

    public Inventory(IEnumerable<Purchase> purchases, IEnumerable<SkuDetails> details) {
      this.purchases = purchases.ToDictionary(p => p.Sku);
      this.details = details.ToDictionary(d => d.Sku);
    }

    public bool HasPurchase(string sku) => purchases.ContainsKey(sku);
    public Purchase GetPurchase(string sku) => purchases.TryGetValue(sku, out var p) ? p : null;
    public SkuDetails GetSkuDetails(string sku) => details.TryGetValue(sku, out var d) ? d : null;
  }

  public static class OpenIAB {
    public const int RESULT_USER_CANCELED = 1;

    static readonly HashSet<string> owned = new HashSet<string>(), paid = new HashSet<string>();
    static int orders;

    public static bool IsBillingSupported => true;

    /// <summary>
    /// The options and their store keys are ignored and nothing is set up here, whereas OpenIAB's
    /// init starts a connection to the store and later reports through its event manager whether
    /// billing is supported.
    /// </summary>
    public static void init(Options options) {}

    public static Inventory queryInventory(IEnumerable<string> skus) =>
      new Inventory(
        skus.Where(owned.Contains).Select(sku => new Purchase(sku, $"test-order-{sku}")),
        Enumerable.Empty<SkuDetails>()
      );

    public static void purchaseProduct(string sku, Action<Purchase> onSucceeded, Action<int, string> onFailed) {
      if (paid.Contains(sku)) {
        owned.Add(sku);
        onSucceeded(new Purchase(sku, $"test-order-{++orders}"));
      }
      else onFailed(RESULT_USER_CANCELED, $"Purchase of {sku} was not paid");
    }

    public static void consumeProduct(Purchase purchase) => owned.Remove(purchase.Sku);

    public static void SetPaidForTests(string sku) => paid.Add(sku);
    public static void SetOwnedForTests(string sku) => owned.Add(sku);

    public static void ResetForTests() {
      owned.Clear();
      paid.Clear();
    }
  }
}
