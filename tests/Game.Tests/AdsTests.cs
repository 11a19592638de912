/*
 * Checks rewarded-video availability while the ads subsystem comes up, and the banner controller's
 * show and hide cycle. The availability tests build an AdsInitPart over an AdsSubsystem whose
 * future the test completes by hand. They read the availability for one placement before and after
 * that completion. The banner tests drive a controller whose every load request is a pending
 * promise that Banner.load completes. They advance the shared PlayerLoop to trigger timed reloads,
 * and the constructor resets PlayerLoop so timers left by another test cannot fire here.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.ObroViaAds.tlp_adnet.controllers;
using com.beltelor.ObroVia.tlp_adnet.views;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  /// <summary>The rewarded videos' availability and the TLP banner.</summary>
  public class AdsTests {
    public AdsTests() => PlayerLoop.reset();

    /// <summary>
    /// Both availability tests query this placement, and the ad types below return the same
    /// availability for any placement asked.
    /// </summary>
    static readonly RewardedPlacement placement = new RewardedPlacement("Free_Coins_Store");

    /// <summary>
    /// Delayed-init subsystem whose future completes only when the test completes promise; tryInit
    /// only reports whether that has already happened.
    /// </summary>
    sealed class Subsystem<A> : IDelayedInitSubsystem<A> {
      public readonly Promise<A> promise;
      public Subsystem() => future = Future.async(out promise);
      public string name => "test";
      public Future<A> future { get; }
      public bool tryInit() => future.isCompleted;
    }

    /// <summary>A network's rewarded videos: availability as the test sets it, and no video ever starts.</summary>
    sealed class Rewarded : RewardedAds {
      /// <summary>
      /// Starts at LimitReached so that, once the network is up, its own value is easy to tell
      /// apart from the NotAvailable reported before.
      /// </summary>
      public readonly IRxRef<AdAvailability> availability = RxRef.a(AdAvailability.LimitReached);
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => availability;
      public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) =>
        F.none<RewardedAdResult>();
    }

    /// <summary>
    /// Mediation whose video availability is the writable video ref; interstitials are never
    /// available and neither show call returns a result.
    /// </summary>
    sealed class Mediation : IBeltarixMediation {
      public readonly IRxRef<bool> video = RxRef.a(false);
      public IRxVal<bool> videoAvailable => video;
      public IRxVal<bool> interstitialAvailable => RxRef.a(false);
      public bool isVideoAvailable() => video.value;
      public bool isInterstitialAvailable() => false;
      public void showExitAd() {}
      public Option<Future<BeltarixApi.AdCloseResult>> showInterstitial(string placementName) => F.none<Future<BeltarixApi.AdCloseResult>>();
      public Option<Future<BeltarixApi.AdCloseResult>> showVideo(string spotName) => F.none<Future<BeltarixApi.AdCloseResult>>();
    }

    /// <summary>
    /// API that exposes only the Mediation above; the offer wall is null and cross-promo is never
    /// available.
    /// </summary>
    sealed class Beltarix : IBeltarixAPI {
      public readonly Mediation mediationImpl = new Mediation();
      public IBeltarixMediation mediation => mediationImpl;
      public IBeltarixOfferWall offerWall => null;
      public bool isCrossPromoAvailable() => false;
      public void showCrossPromo() {}
      public void rateUs() {}
      public Future<Unit> askForPermissions() => Future.unfulfilled<Unit>();
    }

    /// <summary>
    /// Builds the ads init part from placeholder button positions, no-op analytics, the common
    /// default configs and no promotion; only the subsystem differs between tests.
    /// </summary>
    static AdsInitPart adsInitPart(AdsSubsystem subsystem) => new AdsInitPart(
      new AdsInitPartArgs(
        Placeholders.create<Assets.Code.OfferwallButtonPositions>(), subsystem, LORVARELAnalytics.noOp,
        DefaultGameConfigs.common, RxRef.a(false), F.none<GreedyGamePromotion.Init>(), null
      ),
      ImmutableHashSet<ScreensEnum>.Empty
    );

    [Fact]
    public void aTlpRewardedVideoIsNotAvailableUntilTheAdNetworkIsUpAndThenAsTheNetworkSays() {
      var tlp = new Subsystem<LORVARELAds>();
      // The subsystem's future is still pending here, so the value can only come from the
      // not-yet-initialised path.
      var availability = adsInitPart(new AdsSubsystem(tlp)).rewardedAds.rewardedAdAvailable(placement);
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      // The same IRxVal read earlier now follows the network's LimitReached, so availability
      // tracks the subsystem instead of being fixed when the part was built.
      tlp.promise.complete(new LORVARELAds(
        new Rewarded(), RxRef.a(OperationMode.Normal), RxRef.a(F.none<AdNetwork>()), F.none<LazyVal<TlpOfferwall>>()
      ));
      Assert.Equal(AdAvailability.LimitReached, availability.value);
    }

    [Fact]
    public void aBeltarixRewardedVideoIsNotAvailableUntilTheMediationIsUpAndThenAsItsVideoIs() {
      var promise = default(Promise<IBeltarixAPI>);
      // This subsystem is built straight from a future; the out promise is the only handle that
      // completes it.
      var availability = adsInitPart(new AdsSubsystem(Future.async(out promise))).rewardedAds.rewardedAdAvailable(placement);
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      var beltarix = new Beltarix();
      promise.complete(beltarix);
      // Availability becomes Available only after the API has arrived and its mediation's video
      // flag is set.
      beltarix.mediationImpl.video.value = true;
      Assert.Equal(AdAvailability.Available, availability.value);
    }

    /// <summary>
    /// Texture whose Dispose only records the call, so the tests can see which loaded banners the
    /// controller released.
    /// </summary>
    sealed class Texture : Smooth.Dispose.IDisposable<Texture2D> {
      public Texture2D value { get; } = new Texture2D(1, 1);
      public bool disposed;
      public void Dispose() => disposed = true;
    }

    /// <summary>A banner view, its controller, and the loads that the controller starts, completed by the test.</summary>
    sealed class Banner {
      /// <summary>
      /// Placeholder view with a 5-second gap between banners; the timed reload counts below move
      /// in these 5-second steps.
      /// </summary>
      public readonly TLPAdNetBannerAdView view = Placeholders.create<TLPAdNetBannerAdView>().with("_showNextBannerAfterXSec", 5f);
      public readonly TLPAdNetBannerController controller;
      public readonly List<Promise<Either<LogEntry, TLPAdNetBannerController.Ad>>> loads =
        new List<Promise<Either<LogEntry, TLPAdNetBannerController.Ad>>>();

      public Banner() {
        controller = new TLPAdNetBannerController(view);
        // Each load the controller asks for gets a new pending future whose promise is appended to
        // loads, so Count is the number of requests and the index is their order.
        controller.setAds(() => {
          var future = Future.async(out Promise<Either<LogEntry, TLPAdNetBannerController.Ad>> promise);
          loads.Add(promise);
          return future;
        });
      }

      /// <summary>
      /// A banner counts as shown when the view's canvas object is active.
      /// </summary>
      public bool showing => view.canvas.gameObject.activeSelf;

      /// <summary>
      /// Completes the index-th request with a successful ad holding a new texture and returns it,
      /// so the caller can check whether the controller kept or disposed it; an index not yet
      /// requested throws.
      /// </summary>
      public Texture load(int index) {
        var texture = new Texture();
        loads[index].complete(Either<LogEntry, TLPAdNetBannerController.Ad>.Right(
          new TLPAdNetBannerController.Ad(texture, new Url($"https://example.invalid/{index}"))
        ));
        return texture;
      }
    }

    [Fact]
    public void aBannerLoadedAfterHideIsNotShownAndNoMoreBannersAreLoaded() {
      var banner = new Banner();
      Assert.False(banner.showing);
      banner.controller.bannerShowHideFn.show();
      banner.controller.bannerShowHideFn.hide();
      // The result arrives after hide: the controller disposes its texture and keeps the banner
      // hidden.
      var late = banner.load(0);
      Assert.False(banner.showing);
      Assert.True(late.disposed);
      // 12 seconds spans two 5-second gaps, yet loads stays at one, so hide stopped the reload
      // chain.
      PlayerLoop.runFor(12);
      Assert.Single(banner.loads);
      Assert.False(banner.showing);

      // A new show after hide makes request 1, and its result is displayed.
      banner.controller.bannerShowHideFn.show();
      var shown = banner.load(1);
      Assert.True(banner.showing);
      Assert.False(shown.disposed);
      Assert.Same(shown.value, banner.view.image.texture);
    }

    [Fact]
    public void aSecondShowLeavesOneChainOfBannersThatHideEnds() {
      var banner = new Banner();
      banner.controller.bannerShowHideFn.show();
      // Two shows in a row make two requests: loads[0] from the first, loads[1] from the second.
      banner.controller.bannerShowHideFn.show();
      Assert.Equal(2, banner.loads.Count);
      // The first request's result is disposed and not shown once the second show has replaced it.
      var stale = banner.load(0);
      Assert.True(stale.disposed);
      Assert.False(banner.showing);
      var first = banner.load(1);
      Assert.True(banner.showing);
      Assert.Same(first.value, banner.view.image.texture);

      // A third show while a banner is up requests again; the new texture replaces the displayed
      // one, which is disposed.
      banner.controller.bannerShowHideFn.show();
      var second = banner.load(2);
      Assert.True(first.disposed);
      Assert.Same(second.value, banner.view.image.texture);
      // One chain cycles: one reload every 5 seconds, however often show was called.
      PlayerLoop.runFor(6);
      // Three requests so far plus one timed reload make 4.
      Assert.Equal(4, banner.loads.Count);
      banner.load(3);
      // Completing request 3 and running 5 more seconds adds exactly one request, 5 in all.
      PlayerLoop.runFor(5);
      Assert.Equal(5, banner.loads.Count);

      banner.controller.bannerShowHideFn.hide();
      Assert.False(banner.showing);
      // Request 4 finishes after hide: it is not shown, and 12 further seconds add no request.
      banner.load(4);
      Assert.False(banner.showing);
      PlayerLoop.runFor(12);
      Assert.Equal(5, banner.loads.Count);
    }
  }
}
