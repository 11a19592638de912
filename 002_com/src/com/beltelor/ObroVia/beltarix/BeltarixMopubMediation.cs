/*
 * Wraps the native rewarded-video, interstitial and exit ads behind IBeltarixMediation on Android.
 * init turns on native logging in debug builds, creates the instance with its two callback
 * objects, and hands them to the native mediation on the UI thread, either at once or after the
 * permission observer fires. showInterstitial and showVideo return an empty option when no ad is
 * ready. Otherwise they return a future holding the first close result the matching callback
 * pushes, or errorShowing after a timeout. The callbacks move native events onto the main thread,
 * where they push close results and flip the reactive availability flags.
 */
using System;
using static com.beltelor.ObroVia.beltarix.NSDKMoPub;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Bindings;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.ObroVia.beltarix.BeltarixApi;
using Application = UnityEngine.Application;
using static com.beltelor.LORVARELLib.Concurrent.ASync;
using static com.beltelor.LORVARELLib.Functional.ActionOps;
using com.beltelor.ObroVia.AdNetworks;

namespace com.beltelor.ObroVia.beltarix {
  public class BeltarixMopubMediation : IBeltarixMediation {
    /// <summary>
    /// Reactive availability driven by the callbacks, whereas isVideoAvailable and
    /// isInterstitialAvailable query the native side directly on each call.
    /// </summary>
    public IRxVal<bool> videoAvailable => rewardedAdCallback.available;
    public IRxVal<bool> interstitialAvailable => interstitialCallback.available;

    /// <summary>
    /// Upper bounds on waiting for a close event before reporting errorShowing: 5 seconds for
    /// interstitials, 10 for rewarded videos.
    /// </summary>
    static readonly Duration interstitialTimeout = 5.second();
    static readonly Duration rewardedTimeout = 10.second();

    readonly BeltarixRewardedCallback rewardedAdCallback;
    readonly BeltarixInterstitialCallback interstitialCallback;

    public bool isVideoAvailable() {
      return MoPubMediation.isVideoAdAvailable();
    }

    public bool isInterstitialAvailable() {
        return MoPubMediation.isInterstitialAdAvailable();
    }

    public void showExitAd() {
        const string logPrefix = nameof(IBeltarixMediation);
        if (Log.d.isDebug()) Log.d.debug($"{logPrefix} #showExitAd -> isExitAdReady = {SydaTec.NAZARASDK.ExitAds.isExitAdReady()}");
        // The exit ad is shown only if the native side reports it ready; otherwise the call does
        // nothing.
        if (SydaTec.NAZARASDK.ExitAds.isExitAdReady()) SydaTec.NAZARASDK.ExitAds.showExitAd();
    }

    public Option<Future<AdCloseResult>> showInterstitial(string placement) {
      // The placement is logged before the availability check, so it is recorded even when no ad
      // is shown.
      MoPubMediation.logSpotIndex(placement, MoPubMediation.INTERSTITIAL);
      return MoPubMediation.isInterstitialAdAvailable().opt(_showAd);
    }
    public Option<Future<AdCloseResult>> showVideo(string spotName) {
      MoPubMediation.logSpotIndex(spotName, MoPubMediation.VIDEO);
      return MoPubMediation.isVideoAdAvailable().opt(_showVideo);
    }

    BeltarixMopubMediation() {
      rewardedAdCallback = new BeltarixRewardedCallback();
      interstitialCallback = new BeltarixInterstitialCallback();
    }

    public static IBeltarixMediation init(AskPermissionObserver observer, bool waitForPermissions) {
      AndroidJavaClass logclass = new AndroidJavaClass("com.beltarix.mopub.utils.NSDKUtils");
      // Native log output follows the Unity debug level.
      logclass.CallStatic<bool>("showLog", Log.d.isDebug());

      var mediation = new BeltarixMopubMediation();

      const string logPrefix = nameof(IBeltarixMediation);
      if (Log.d.isDebug()) Log.d.debug($"{logPrefix} #init");

      // Local function that captures mediation, so the native SDK receives this instance's
      // callback objects; it runs on the Android UI thread because it passes the Android activity.
      void _init() {
        AndroidActivity.runOnUI(() => {
            if (Log.d.isDebug()) Log.d.debug($"{logPrefix} #onAskPermissionCalled");

            MoPubMediation.init(
                AndroidActivity.activity,
                mediation.rewardedAdCallback,
                mediation.interstitialCallback
            );
            
            SydaTec.NAZARASDK.ExitAds.init(AndroidActivity.activity);
        });
      }
      // A future completes only once, so _init runs a single time even if the observer fires
      // again; the boolean it carries is ignored.
      if (waitForPermissions)
          observer.onAskPermissionCalled.toFuture().onComplete(acti<bool>(_init));
      else
          _init();

      return mediation;
    }

    /// <summary>
    /// Writes only when the global adNetworkLogging flag is on.
    /// </summary>
    static void log(string prefix) {
      if (ObroVia.adNetworkLogging.value)
        AdNetworkProviderHelpers.log0(AdNetwork.BeltarixWithMopubMediation, prefix);
    }

    Future<AdCloseResult> _showAd() {
      // Outside Android the future never completes, so callers get no close result.
      if (Application.platform != RuntimePlatform.Android) return Future<AdCloseResult>.unfulfilled;

      if (MoPubMediation.isInterstitialAdAvailable()) MoPubMediation.showMoPubInterstitial();

      // Example: if no close event arrives within 5 seconds of this call, the returned future
      // completes with errorShowing.
      var future = interstitialCallback.onAdClosed.toFuture();
      // Ads should never be stuck unfinished, no matter what.
      return Future.timeout2(future, interstitialTimeout, () => AdCloseResult.errorShowing);
    }

    Future<AdCloseResult> _showVideo() {
      if (Application.platform != RuntimePlatform.Android) return Future<AdCloseResult>.unfulfilled;

      // Subscribing before showing means a close result pushed during the show call is not missed.
      var adClosed = rewardedAdCallback.onAdClosed.toFuture();
      MoPubMediation.showMoPubRewardedVideo();
      if (Log.d.isDebug()) adClosed.onComplete(reason => Log.d.debug("BeltarixApi showVideo result: "+reason));

      // Ads should never be stuck unfinished, no matter what.
      return Future.timeout2(adClosed, rewardedTimeout, () => AdCloseResult.errorShowing);
    }

    class BeltarixInterstitialCallback : InterstitialCallback {
      readonly Subject<AdCloseResult> _onAdClosed = new Subject<AdCloseResult>();
      public com.beltelor.LORVARELLib.Reactive.IObservable<AdCloseResult> onAdClosed => _onAdClosed;
      readonly IRxRef<bool> _available = RxRef.a(false);
      public IRxVal<bool> available => _available;

      public override void onAdShown() => OnMainThread(() => {
        log($"{nameof(BeltarixInterstitialCallback)} #onAdShown");
        // A finished result is pushed when the ad appears, so the show future completes at that
        // point rather than on dismissal.
        _onAdClosed.push(AdCloseResult.finished);
        _available.value = false;
      });

      public override void onAdDismissed() => OnMainThread(() => {
        log($"{nameof(BeltarixInterstitialCallback)} #onAdDismissed");
        // skipped becomes the show future's result only if it arrives before onAdShown.
        _onAdClosed.push(AdCloseResult.skipped);
      });

      public override void onAdLoaded() => OnMainThread(() => {
        log($"{nameof(BeltarixInterstitialCallback)} #onAdLoaded");
        _available.value = true;
      });

      public override void onAdFailToLoaded() => OnMainThread(() => {
        log($"{nameof(BeltarixInterstitialCallback)} #onAdFailToLoaded");
        _available.value = false;
      });

      public override void onAdClicked() => OnMainThread(() => {
        log($"{nameof(BeltarixInterstitialCallback)} #onAdClicked");
        // Probably user is navigating away from the game
        // Which automatically dismisses the ad in other cases.
      });
    }

    class BeltarixRewardedCallback : VideoCallback {
      readonly IRxRef<bool> _available = RxRef.a(false);
      public IRxVal<bool> available => _available;
      readonly Subject<AdCloseResult> _onAdClosed = new Subject<AdCloseResult>();
      public com.beltelor.LORVARELLib.Reactive.IObservable<AdCloseResult> onAdClosed => _onAdClosed;

      public override void onVideoLoaded() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoLoaded");
        _available.value = true;
      });

      public override void onVideoFailToLoad() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoFailToLoad");
        _available.value = false;
      });

      public override void onVideoClicked() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoClicked");
        // Probably user is navigating away from the game
        // Which automatically dismisses the ad in other cases.
        _available.value = false;
      });

      public override void onVideoStarted() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoStarted");
        // Availability drops once playback starts and becomes true again only on the next
        // onVideoLoaded.
        _available.value = false;
      });

      public override void onVideoClosed() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoClosed");
        // Close results are first-come: if onVideoCompleted already pushed finished, a later
        // onVideoClosed no longer changes the show future.
        _onAdClosed.push(AdCloseResult.closed);
      });

      public override void onVideoCompleted() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoCompleted");
        _onAdClosed.push(AdCloseResult.finished);
      });

      public override void onVideoPlaybackError() => OnMainThread(() => {
        log($"{nameof(BeltarixRewardedCallback)} #onVideoPlaybackError");
        _onAdClosed.push(AdCloseResult.playbackError);
      });
    }
  }
}
