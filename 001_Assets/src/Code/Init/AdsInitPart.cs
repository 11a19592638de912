/*
 * Builds the game's ad-facing pieces from AdsInitPartArgs: the screens that show banners or
 * offerwalls, a RewardedAds implementation chosen by the active ad subsystem, and a future
 * offerwall. The constructor folds over the three subsystem cases to pick rewarded ads. The
 * offerwall comes from a promotion video when one is configured, else from the LORVAREL ads'
 * offerwall once loaded, else a future that never completes; both real paths initialize the
 * offerwall button. init must be called separately to mirror the LORVAREL banner state into
 * bannerIsShowing, which the debug console also exposes as a toggle.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.reliance;
using com.beltelor.ObroVia.reliance.components;
using com.beltelor.LORVARELLib.Android.Bindings.android.video;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using main = com.beltelor.ObroVia.beltarix.BeltarixApi;

namespace Assets.Code.Init {
  public class AdsInitPart {
    readonly AdsInitPartArgs args;
    public readonly ImmutableHashSet<ScreensEnum> showBannerScreens;
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    public readonly bool alwaysRefreshBanner;
    public readonly RewardedAds rewardedAds;
    public readonly Future<TlpOfferwall> offerwallF;
    /// <summary>
    /// Starts false and changes only through init's subscription or the debug console toggle.
    /// </summary>
    readonly IRxRef<bool> _bannerIsShowing = RxRef.a(false);
    public IRxVal<bool> bannerIsShowing { get { return _bannerIsShowing; } }
    /// <summary>
    /// Owns the banner subscription made in init.
    /// </summary>
    readonly IDisposableTracker tracker = new DisposableTracker();

    public OfferwallButtonPositions offerwall {
      get { return args.offerwall; }
    }

    public IRxVal<bool> adsDisabled {
      get { return args.adsDisabled; }
    }

    public AdsSubsystem ads {
      get { return args.subsystem; }
    }

    public AdsInitPart(
      AdsInitPartArgs args, IEnumerable<ScreensEnum> additionalShowBannerScreens
    ) {
      this.args = args;
      alwaysRefreshBanner = args.gameConfig.general.alwaysRefreshBanner;
      // Set union, so a screen listed both in config and by the caller appears once.
      showBannerScreens = args.gameConfig.general.showBannerScreens.Union(
        additionalShowBannerScreens
      );
      showOfferwallScreens = args.gameConfig.general.showOfferwallScreens;
      // Exactly one of the three branches runs, matching whichever ad subsystem is active.
      rewardedAds = ads.oneOf.fold<RewardedAds>(
        tlp => new TLPRewarded(tlp.future),
        nsdk => new BeltarixRewarded(
          nsdk.map(a => a.mediation)
        ),
        relianceMediation => {
          // Reads a per-placement cap from the reliance configs, e.g. placement value "daily"
          // reads key "daily_Cap"; a parse failure yields None.
          Fn<RewardedPlacement, Option<uint>> relianceLimits = placement => 
            args.relianceApi.configs.parseUInt(
              $"{placement.value}_Cap"
            ).rightValue;

          return new RelianceRewarded(relianceMediation, new RelianceRewardedLimits(
            relianceLimits
          ));
        }
      );

      // A promotion video from ggPromotion takes priority over the LORVAREL offerwall.
      offerwallF = args.ggPromotion.flatMap(init => init.videoDataOpt).fold(
        () => ads.lorvarel.fold(
          () => Future.unfulfilled<TlpOfferwall>(),
          tlpAds => {
            // The nested offerwall future is flattened, so this completes only after both the ads
            // and their offerwall are ready.
            var tlpOfferwallF =
              tlpAds.future.map(_ads => _ads.offerwall).extract().map(ow => ow.strict);
            tlpOfferwallF.onComplete(tlpOfferwall => {
              // Runs only when the offerwall is game-handled (left side); otherwise the button is
              // left untouched.
              foreach (var fns in tlpOfferwall.fns.leftValue) {
                offerwall.button.init(fns, Option<Texture2D>.None, args.analytics);
              }
            });
            return tlpOfferwallF;
          }
        ),
        promotion => {
          ShowOfferwall showOfferwallFn =
            () => {
              // Tracker URLs are requested fire-and-forget, once each on play and again on
              // completion.
              IVideoPlayer videoPlayer = VideoPlayer.create(
                onPlay: () => {
                  foreach (var url in promotion.trackersBeforeWatch) {
                    new WWW(url).forSideEffects();
                  }
                },
                onComplete: () => {
                  foreach (var url in promotion.trackersOnWatched) {
                    new WWW(url).forSideEffects();
                  }
                }
              );
              
              videoPlayer.playFromStreamingAssets(
                promotion.filePath.basename,
                promotion.onClickUrl
              );
            };

          // Availability is fixed at true because the promotion video is local.
          GameHandledOfferwallFns fns = new GameHandledOfferwallFns(
            adNetwork: AdNetwork.GreedyGame,
            rxAvailable: RxRef.a(true),
            show: showOfferwallFn
          );

          offerwall.button.init(
            gameHandled: fns,
            replacementTexture: promotion.offerwallButtonTexture.some(),
            analytics: args.analytics
          );

          // Already completed, so callers of offerwallF continue immediately.
          return Future.successful(new TlpOfferwall(
            fns,
            new OfferwallMoreExpensiveThanBanner(true)
          ));
        }
      );

      // Registers the toggle on every console show.
      DConsole.instance.onShow += console =>
        console
          .registrarFor("AdsInitPart")
          .registerToggle("bannerIsShowing", _bannerIsShowing);
    }

    /// <summary>
    /// Without this call bannerIsShowing never leaves false; subclasses must call base.
    /// </summary>
    public virtual void init() {
      IDelayedInitSubsystem<LORVARELAds> tlp;
      if (ads.lorvarel.valueOut(out tlp)) {
        tlp.future.onComplete(_ads =>
          _ads.bannerShowing.subscribe(tracker, opt => _bannerIsShowing.value = opt.isSome)
        );
      }
    }

    /// <summary>
    /// Until the LORVAREL future completes, showRewarded returns None.
    /// </summary>
    private class TLPRewarded : RewardedAds {
      private readonly Future<LORVARELAds> future;

      public TLPRewarded(Future<LORVARELAds> future) {
        this.future = future;
      }

      public Option<RewardedAdResult> showRewarded(
        String analyticsScreenName, RewardedPlacement placement
      ) => 
        future.value.flatMap(a => a.showRewarded(analyticsScreenName, placement));

      /// <summary>
      /// NotAvailable until the ad network is up (showRewarded gives None until then); then the
      /// network's own availability.
      /// </summary>
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => 
        future.toRxVal().flatMap(opt => opt.fold(
          RxVal.cached(AdAvailability.NotAvailable),
          ads => ads.rewardedAdAvailable(placement)
        ));
    }

    /// <summary>
    /// A rewarded result counts as successful only when the video closes with reason Finished.
    /// </summary>
    private class BeltarixRewarded : RewardedAds {
      private readonly Future<IBeltarixMediation> future;

      public BeltarixRewarded(Future<IBeltarixMediation> future) {
        this.future = future;
      }

      public Option<RewardedAdResult> showRewarded(
        String analyticsScreenName, RewardedPlacement placement
      ) => 
        future.value.flatMap(
          nsdk => nsdk.showVideo(placement.value)
        ).map(
          adResultF => new RewardedAdResult(
            AdNetwork.Beltarix,
            successF: adResultF.map(
              adResult =>  adResult.reason == main.AdCloseReason.Finished
            )
          )
        );

      /// <summary>
      /// NotAvailable until the mediation is up (showRewarded gives None until then); then whether
      /// the mediation has a video.
      /// </summary>
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => 
        future.toRxVal().flatMap(opt => opt.fold(
          RxVal.cached(AdAvailability.NotAvailable),
          a => a.videoAvailable.map(_ => AdAvailabilityExt.toAvailability(_))
        ));
    }
  }
}
