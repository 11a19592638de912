/*
 * Wraps the partner SDK's ad calls so they follow the game's operation mode and report to
 * analytics. Rewarded availability is a reactive value zipped from the mode and a cached SDK
 * readiness flag. That flag is read at construction and later only through refresh, which runs
 * after each rewarded video closes. Showing an ad checks the mode and the SDK's readiness for the
 * given placement at call time, not the cached flag.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Reliance;

namespace com.beltelor.ObroVia.reliance.components {
  /// <summary>
  /// The partner SDK's ads under the game's operation mode: rewarded videos unless the mode is
  /// NoAds, interstitials only in Normal mode. Every ad shown is reported to analytics.
  /// </summary>
  public sealed class RelianceMediation : IRelianceMediation {
    public const string REWARDED_READY_CHECK_PLACEMENT = "Rewarded";

    readonly IRxVal<OperationMode> mode;
    readonly LORVARELAnalytics analytics;
    readonly IRxRef<bool> sdkRewardedReady;

    public IRxVal<bool> rewardedAdAvailable { get; }

    public RelianceMediation(IRxVal<OperationMode> mode, LORVARELAnalytics analytics) {
      this.mode = mode;
      this.analytics = analytics;
      // Readiness is checked under the fixed placement name, not the placement later shown, so the
      // cached flag can differ from a check for a specific placement.
      sdkRewardedReady = RxRef.a(RelianceSDK.IsRewardedAdReady(REWARDED_READY_CHECK_PLACEMENT));
      rewardedAdAvailable = mode.zip(sdkRewardedReady, (m, ready) => m.rewardedAllowed() && ready);
    }

    /// <summary>Asks the SDK again whether a rewarded video is ready.</summary>
    public void refresh() => sdkRewardedReady.value = RelianceSDK.IsRewardedAdReady(REWARDED_READY_CHECK_PLACEMENT);

    public RewardedAdResult showRewarded(RewardedPlacement placement) {
      // The future is returned at once. It completes false when the mode forbids rewarded ads or
      // the SDK has nothing ready; otherwise it completes when the SDK calls back with whether the
      // video was finished.
      var watched = Future<bool>.async(out var promise);
      if (mode.value.rewardedAllowed() && RelianceSDK.IsRewardedAdReady(placement.value)) {
        RelianceSDK.ShowRewardedAd(placement.value, completed => {
          promise.tryComplete(completed);
          analytics.report(new AE_RelianceAd(AE_RelianceAd.Type.Rewarded, placement.value, completed));
          refresh();
        });
      }
      else {
        promise.complete(false);
      }
      return new RewardedAdResult(AdNetwork.Reliance, watched);
    }

    public bool showInterstitial(InterstitialPlacement placement) {
      if (!mode.value.interstitialsAllowed() || !RelianceSDK.IsInterstitialReady(placement.value)) return false;
      RelianceSDK.ShowInterstitial(placement.value);
      // The SDK call here takes no callback, so the event always records completed as true.
      analytics.report(new AE_RelianceAd(AE_RelianceAd.Type.Interstitial, placement.value, true));
      return true;
    }
  }

  public sealed class AE_RelianceAd : IFirebaseEvent {
    public enum Type : byte { Rewarded, Interstitial }

    public readonly Type type;
    public readonly string placement;
    public readonly bool completed;

    public AE_RelianceAd(Type type, string placement, bool completed) {
      this.type = type;
      this.placement = placement;
      this.completed = completed;
    }

    public string eventName => "reliance_ad";

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("ad_type", type.ToString().firebaseParam());
      ps.Add("placement", placement.firebaseParam());
      // The bool is sent as its string form, "True" or "False", because parameter values here are
      // only string, long or double.
      ps.Add("completed", completed.ToString().firebaseParam());
      return ps;
    }

    public override string ToString() => $"{nameof(AE_RelianceAd)}({type}, {placement}, completed: {completed})";
  }
}
