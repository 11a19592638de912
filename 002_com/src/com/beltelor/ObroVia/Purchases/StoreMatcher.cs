/*
 * Routes an IAP.Store to the one handler matching its concrete type: Apple, Amazon, Google Play or
 * CafeBazaar. voidMatch runs a side-effecting action, while match returns the chosen handler's
 * result.
 */
using System;

namespace com.beltelor.ObroVia.Purchases {
  public static class StoreMatcher {
    public static void voidMatch(
      this IAP.Store obj,
      Action<IAP.AppleStore> appleStore,
      Action<IAP.AmazonStore> amazonStore,
      Action<IAP.GooglePlayStore> googlePlayStore,
      Action<IAP.CafeBazaarStore> cafeBazaarStore
    ) {
      // A null obj or a Store of another type fails every is-test, so voidMatch silently runs no
      // handler.
      if (obj is IAP.AppleStore) appleStore((IAP.AppleStore) obj);
      else if (obj is IAP.AmazonStore) amazonStore((IAP.AmazonStore) obj);
      else if (obj is IAP.GooglePlayStore) googlePlayStore((IAP.GooglePlayStore) obj);
      else if (obj is IAP.CafeBazaarStore) cafeBazaarStore((IAP.CafeBazaarStore) obj);
    }
    
    public static A match<A>(
      this IAP.Store obj,
      Func<IAP.AppleStore, A> appleStore,
      Func<IAP.AmazonStore, A> amazonStore,
      Func<IAP.GooglePlayStore, A> googlePlayStore,
      Func<IAP.CafeBazaarStore, A> cafeBazaarStore
    ) {
      if (obj is IAP.AppleStore) return appleStore((IAP.AppleStore) obj);
      if (obj is IAP.AmazonStore) return amazonStore((IAP.AmazonStore) obj);
      if (obj is IAP.GooglePlayStore) return googlePlayStore((IAP.GooglePlayStore) obj);
      if (obj is IAP.CafeBazaarStore) return cafeBazaarStore((IAP.CafeBazaarStore) obj);
      // Reached for null or any unlisted Store subtype; match must return a value, so it throws.
      throw new ArgumentOutOfRangeException(nameof(obj), obj, "Should never reach this");
    }
  }
}
