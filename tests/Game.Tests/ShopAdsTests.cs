using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Shop;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.ObroViaAds.tlp_adnet.controllers;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.ObroVia.tlpiab;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Purchases = Assets.Code.Init.PurchasesInitPartFKRs;

namespace Game.Tests {
  /// <summary>The rewarded videos' availability, the coins shop's dialog and the TLP banner.</summary>
  public class ShopAdsTests {
    public ShopAdsTests() => PlayerLoop.reset();

    static readonly RewardedPlacement placement = new RewardedPlacement("Free_Coins_Store");

    sealed class Subsystem<A> : IDelayedInitSubsystem<A> {
      public readonly Promise<A> promise;
      public Subsystem() => future = Future.async(out promise);
      public string name => "test";
      public Future<A> future { get; }
      public bool tryInit() => future.isCompleted;
    }

    /// <summary>A network's rewarded videos: availability as the test sets it, and no video ever starts.</summary>
    sealed class Rewarded : RewardedAds {
      public readonly IRxRef<AdAvailability> availability;
      public readonly List<RewardedPlacement> asked = new List<RewardedPlacement>(), shown = new List<RewardedPlacement>();
      public Rewarded(AdAvailability availability) => this.availability = RxRef.a(availability);

      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) {
        asked.Add(placement);
        return availability;
      }

      public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) {
        shown.Add(placement);
        return F.none<RewardedAdResult>();
      }
    }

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

    sealed class Beltarix : IBeltarixAPI {
      public readonly Mediation mediationImpl = new Mediation();
      public IBeltarixMediation mediation => mediationImpl;
      public IBeltarixOfferWall offerWall => null;
      public bool isCrossPromoAvailable() => false;
      public void showCrossPromo() {}
      public void rateUs() {}
      public Future<Unit> askForPermissions() => Future.unfulfilled<Unit>();
    }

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
      var rewardedAds = adsInitPart(new AdsSubsystem(tlp)).rewardedAds;
      var availability = rewardedAds.rewardedAdAvailable(placement);
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      Assert.True(rewardedAds.showRewarded("Shop", placement).isNone);

      var network = new Rewarded(AdAvailability.LimitReached);
      tlp.promise.complete(new LORVARELAds(
        network, RxRef.a(OperationMode.Normal), RxRef.a(F.none<AdNetwork>()), F.none<LazyVal<TlpOfferwall>>()
      ));
      Assert.Equal(AdAvailability.LimitReached, availability.value);
      Assert.Equal(AdAvailability.LimitReached, rewardedAds.rewardedAdAvailable(placement).value);
      network.availability.value = AdAvailability.NotAvailable;
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      Assert.All(network.asked, p => Assert.Equal(placement, p));
    }

    [Fact]
    public void aBeltarixRewardedVideoIsNotAvailableUntilTheMediationIsUpAndThenAsItsVideoIs() {
      var promise = default(Promise<IBeltarixAPI>);
      var rewardedAds = adsInitPart(new AdsSubsystem(Future.async(out promise))).rewardedAds;
      var availability = rewardedAds.rewardedAdAvailable(placement);
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      Assert.True(rewardedAds.showRewarded("Shop", placement).isNone);

      var beltarix = new Beltarix();
      promise.complete(beltarix);
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
      beltarix.mediationImpl.video.value = true;
      Assert.Equal(AdAvailability.Available, availability.value);
      beltarix.mediationImpl.video.value = false;
      Assert.Equal(AdAvailability.NotAvailable, availability.value);
    }

    static BuyCoinsDialogBinding.Init coinsDialog(BuyCoinsDialogBinding backing, RewardedAds ads) =>
      new BuyCoinsDialogBinding.Init(
        backing, new Screen(), Future.unfulfilled<ITLPSupportedIAB>(),
        Enumerable.Range(0, backing.buyCurrencyButtonsCount).Select(_ => new VirtualCoinsIAP()).ToImmutableArray(),
        new Subject<Purchases.BuyingCurrency>(), _ => {}, RxRef.a(false),
        ads, new GameCoinsModel(new DisposableTracker()), new FreeCoinsForRewardedAd(100),
        LORVARELAnalytics.noOp, F.lazy<Assets.Code.Screens.Factories.DialogFactory>(() => null)
      );

    sealed class Screen : Assets.Code.Screens.DefaultScreen {
      public Screen() : base(ScreensEnum.Shop) {}
    }

    [Fact]
    public void theCoinsDialogAsksForAndShowsTheStoresFreeCoinsVideo() {
      var backing = Placeholders.create<BuyCoinsDialogBinding>();
      var ads = new Rewarded(AdAvailability.Available);
      var dialog = coinsDialog(backing, ads);
      Assert.NotEmpty(ads.asked);
      Assert.All(ads.asked, p => Assert.Equal(Assets.Code.Ads.RewardedPlacements.GET_FREE_COINS_STORE, p));

      Pointer.click(dialog.currencyForRewardedAdButtonBinding.clickForwarded.gameObject);
      PlayerLoop.runFrame();
      Assert.Equal(new[] { Assets.Code.Ads.RewardedPlacements.GET_FREE_COINS_STORE }, ads.shown);
      Assert.All(ads.asked, p => Assert.Equal("Free_Coins_Store", p.value));
    }

    [Fact]
    public void showingTheShopsDialogScalesEachElementUpToItsFullSize() {
      var backing = Placeholders.create<BuyCoinsDialogBinding>()
        .with("_elementsToAppearEase", AnimationCurve.Linear(0, 0, 1, 1));
      var dialog = coinsDialog(backing, new Rewarded(AdAvailability.NotAvailable));
      var elements = backing.GetComponentsInChildren<BuyCurrencyButton>(true).Select(b => b.transform)
        .Append(dialog.currencyForRewardedAdButtonBinding.transform).ToList();
      Assert.Equal(backing.buyCurrencyButtonsCount + 1, elements.Count);

      dialog.setDialogActive(true);
      Assert.All(elements, e => Assert.Equal(Vector3.zero, e.localScale));
      PlayerLoop.runFor(1);
      Assert.All(elements, e => {
        Assert.True(e.gameObject.activeSelf);
        Assert.True(Vector3.Distance(Vector3.one, e.localScale) < 1e-4f, $"{e.name} at {e.localScale}");
      });

      dialog.setDialogActive(false);
      Assert.All(elements, e => Assert.False(e.gameObject.activeSelf));
    }

    static Vector3 scaleOnScreen(GameObject go) {
      var scale = Vector3.one;
      for (var t = go.transform; t != null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
      return scale;
    }

    /// <summary>The game's coins shop, whose ease curve is a blank placeholder (a curve with no keys).</summary>
    [Fact]
    public void theShopsPacksAndItsVideoButtonShowAtFullSize() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "50" }) player.click(name);
      Assert.Contains("_amount: 1500", player.screen());
      foreach (var name in new[] { "_amount", "_price", "_clickForwarded", "_currencyRewardOnEnabled" }) {
        var go = player.find(name);
        Assert.True(Vector3.Distance(Vector3.one, scaleOnScreen(go)) < 1e-4f, $"{player.path(name)} at {scaleOnScreen(go)}");
      }
    }

    sealed class Texture : Smooth.Dispose.IDisposable<Texture2D> {
      public Texture2D value { get; } = new Texture2D(1, 1);
      public bool disposed;
      public void Dispose() => disposed = true;
    }

    /// <summary>A banner view, its controller, and the loads that the controller starts, completed by the test.</summary>
    sealed class Banner {
      public readonly TLPAdNetBannerAdView view = Placeholders.create<TLPAdNetBannerAdView>().with("_showNextBannerAfterXSec", 5f);
      public readonly TLPAdNetBannerController controller;
      public readonly List<Promise<Either<LogEntry, TLPAdNetBannerController.Ad>>> loads =
        new List<Promise<Either<LogEntry, TLPAdNetBannerController.Ad>>>();

      public Banner() {
        controller = new TLPAdNetBannerController(view);
        controller.setAds(() => {
          var future = Future.async(out Promise<Either<LogEntry, TLPAdNetBannerController.Ad>> promise);
          loads.Add(promise);
          return future;
        });
      }

      public bool showing => view.canvas.gameObject.activeSelf;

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
      var late = banner.load(0);
      Assert.False(banner.showing);
      Assert.True(late.disposed);
      PlayerLoop.runFor(12);
      Assert.Single(banner.loads);
      Assert.False(banner.showing);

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
      banner.controller.bannerShowHideFn.show();
      Assert.Equal(2, banner.loads.Count);
      var stale = banner.load(0);
      Assert.True(stale.disposed);
      Assert.False(banner.showing);
      var first = banner.load(1);
      Assert.True(banner.showing);
      Assert.Same(first.value, banner.view.image.texture);

      banner.controller.bannerShowHideFn.show();
      var second = banner.load(2);
      Assert.True(first.disposed);
      Assert.Same(second.value, banner.view.image.texture);
      // One chain cycles: one reload every 5 seconds, however often show was called.
      PlayerLoop.runFor(6);
      Assert.Equal(4, banner.loads.Count);
      banner.load(3);
      PlayerLoop.runFor(5);
      Assert.Equal(5, banner.loads.Count);

      banner.controller.bannerShowHideFn.hide();
      Assert.False(banner.showing);
      banner.load(4);
      Assert.False(banner.showing);
      PlayerLoop.runFor(12);
      Assert.Equal(5, banner.loads.Count);
    }
  }
}
