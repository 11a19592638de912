/*
 * Checks pieces of the ad and purchase frameworks: daily limits on rewarded placements over a
 * mediation whose videos are always ready, and the availability helpers. It also covers buying a
 * permanent product through the billing layer with the store's paid state set by the test,
 * matching on store kinds, and currency pack totals. The constructor resets the play loop and the
 * OpenIAB test state so no limit or purchase carries over between tests.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.reliance;
using com.beltelor.ObroVia.tlpiab;
using OnePF;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class FrameworkTests {
    public FrameworkTests() {
      PlayerLoop.reset();
      OpenIAB.ResetForTests();
    }

    /// <summary>A partner whose rewarded videos are always ready and always watched.</summary>
    sealed class AlwaysReadyMediation : IRelianceMediation {
      /// <summary>
      /// Counts showRewarded calls, so the test can see how many shows reached the mediation.
      /// </summary>
      public int shown;
      public IRxVal<bool> rewardedAdAvailable => RxVal.cached(true);

      public RewardedAdResult showRewarded(RewardedPlacement placement) {
        shown++;
        // Each show reports a watched video at once, through a future that is already complete.
        return new RewardedAdResult(AdNetwork.Reliance, Future.successful(true));
      }

      public bool showInterstitial(InterstitialPlacement placement) => true;
    }

    static readonly RewardedPlacement limited = new RewardedPlacement("double-coins"), free = new RewardedPlacement("free-coins");

    static RelianceRewarded rewarded(AlwaysReadyMediation mediation) => new RelianceRewarded(
      mediation, new RelianceRewardedLimits(p => p.Equals(limited) ? 2u.some() : F.none<uint>())
    );

    [Fact]
    public void aLimitedRewardedPlacementStopsForTheDayAfterItsLimit() {
      var mediation = new AlwaysReadyMediation();
      var ads = rewarded(mediation);
      var availability = ads.rewardedAdAvailable(limited);
      Assert.Equal(AdAvailability.Available, availability.value);
      // Two shows pass and the second reaches the limit; the third returns none without calling
      // the mediation, so shown stays 2.
      Assert.True(ads.showRewarded("shop", limited).isSome);
      Assert.True(ads.showRewarded("shop", limited).isSome);
      Assert.Equal(AdAvailability.LimitReached, availability.value);
      Assert.True(ads.showRewarded("shop", limited).isNone);
      Assert.Equal(2, mediation.shown);

      // A new RelianceRewarded over the same mediation also sees the limit, so the count lives
      // outside the instance; the unlimited placement stays available after three shows.
      Assert.Equal(AdAvailability.LimitReached, rewarded(mediation).rewardedAdAvailable(limited).value);
      for (var i = 0; i < 3; i++) Assert.True(ads.showRewarded("shop", free).isSome);
      Assert.Equal(AdAvailability.Available, ads.rewardedAdAvailable(free).value);
    }

    [Fact]
    public void onlyAnAvailableAdCountsAsAvailable() {
      Assert.True(AdAvailability.Available.isAvailable());
      Assert.False(AdAvailability.LimitReached.isAvailable());
      Assert.Equal(AdAvailability.NotAvailable, AdAvailabilityExt.toAvailability(false));
    }

    [Fact]
    public void aPurchaseStaysUnpaidUntilTheStorePaysItAndIsThenOwnedForGood() {
      var removeAds = new PermanentIAP(new IAPListing(), new Price(), "remove_ads", F.none<SweetPricingGroup>());
      // Opens a fresh billing layer over the same product list; opening it again shows whether
      // ownership is read back.
      ITLPIAB open() => TLPIAB.create(
        LORVARELAnalytics.noOp, new TLPIABOptions(ImmutableDictionary<string, string>.Empty),
        ImmutableArray.Create<IAP>(removeAds), F.none<SweetPricingInitialized>(), IAP.GooglePlayStore.instance
      );
      // Takes the billing API from billingSupported, which has already completed here.
      var billing = open().billingSupported.value.get.get;
      // Until the store marks the product paid, the purchase fails and the product is not owned.
      Assert.True(billing.purchase(removeAds).value.get.isLeft);
      Assert.False(billing.isPurchased(removeAds).value);

      OpenIAB.SetPaidForTests("remove_ads");
      // Once paid, the purchase succeeds and ownership holds even in a newly opened layer, while a
      // second purchase of the owned product fails.
      Assert.True(billing.purchase(removeAds).value.get.isRight);
      Assert.True(billing.isPurchased(removeAds).value);
      Assert.True(open().isPurchased(removeAds).value);
      Assert.True(billing.purchase(removeAds).value.get.isLeft);
    }

    [Fact]
    public void storesAreMatchedByKind() {
      IAP.Store store = IAP.AmazonStore.instance;
      // match calls the branch for the store's kind, and AmazonStore picks the second.
      Assert.Equal("amazon", store.match(_ => "apple", _ => "amazon", _ => "google", _ => "bazaar"));
      var matched = false;
      ((IAP.Store) null).voidMatch(_ => matched = true, _ => matched = true, _ => matched = true, _ => matched = true);
      Assert.False(matched);
      Assert.Throws<ArgumentOutOfRangeException>(() => ((IAP.Store) null).match(_ => 1, _ => 2, _ => 3, _ => 4));
    }

    [Fact]
    public void aCurrencyPackGivesItsAmountAndItsBonus() {
      var pack = new VirtualCoinsIAP().with("_amount", 100).with("_extraAmount", 20);
      // totalAmount is the base plus the extra: 100 + 20 = 120.
      Assert.Equal(120, pack.totalAmount);
    }
  }
}
