using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdAvailability : byte { Available, NotAvailable, LimitReached }

  public enum AdNetwork : byte {
    TLPAdNet, GreedyGame, Beltarix, BeltarixWithMopubMediation, Reliance, tapjoy_offerwall
  }

  /// <summary>
  /// What the game does with the ads: all of them, only the rewarded ones the player asks for, or
  /// none. Saved as its byte value.
  /// </summary>
  public enum OperationMode : byte { Normal = 0, RewardedOnly = 1, NoAds = 2 }

  public static class OperationModeExts {
    public static bool interstitialsAllowed(this OperationMode mode) => mode == OperationMode.Normal;
    public static bool bannersAllowed(this OperationMode mode) => mode == OperationMode.Normal;
    public static bool rewardedAllowed(this OperationMode mode) => mode != OperationMode.NoAds;
  }

  /// <summary>A place in the game where a rewarded video can be offered, named as the ad networks know it.</summary>
  public struct RewardedPlacement : IEquatable<RewardedPlacement> {
    public readonly string value;

    public RewardedPlacement(string value) { this.value = value; }

    public bool Equals(RewardedPlacement other) => value == other.value;
    public override bool Equals(object obj) => obj is RewardedPlacement p && Equals(p);
    public override int GetHashCode() => value?.GetHashCode() ?? 0;
    public static bool operator ==(RewardedPlacement a, RewardedPlacement b) => a.Equals(b);
    public static bool operator !=(RewardedPlacement a, RewardedPlacement b) => !a.Equals(b);
    public override string ToString() => $"{nameof(RewardedPlacement)}({value})";
  }

  /// <summary>A place in the game where an interstitial can be shown, named as the ad networks know it.</summary>
  public struct InterstitialPlacement : IEquatable<InterstitialPlacement> {
    public readonly string value;

    public InterstitialPlacement(string value) { this.value = value; }

    public bool Equals(InterstitialPlacement other) => value == other.value;
    public override bool Equals(object obj) => obj is InterstitialPlacement p && Equals(p);
    public override int GetHashCode() => value?.GetHashCode() ?? 0;
    public static bool operator ==(InterstitialPlacement a, InterstitialPlacement b) => a.Equals(b);
    public static bool operator !=(InterstitialPlacement a, InterstitialPlacement b) => !a.Equals(b);
    public override string ToString() => $"{nameof(InterstitialPlacement)}({value})";
  }

  public interface RewardedAds {
    /// <summary>None when no video could be started, so no reward is due.</summary>
    Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement);
    IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement);
  }

  /// <summary>A started rewarded video: videoWatched completes with true once the reward is earned.</summary>
  public sealed class RewardedAdResult {
    public readonly AdNetwork adNetwork;
    public readonly Future<bool> videoWatched;

    public RewardedAdResult(AdNetwork adNetwork, Future<bool> successF) {
      this.adNetwork = adNetwork;
      videoWatched = successF;
    }

    public override string ToString() => $"{nameof(RewardedAdResult)}({adNetwork}, {videoWatched})";
  }

  /// <summary>How showing an ad went: success, or an error that says why not.</summary>
  public sealed class AdShowResult : IEquatable<AdShowResult> {
    public static readonly AdShowResult success = new AdShowResult(F.none<string>());
    public static AdShowResult failure(string error) => new AdShowResult(F.some(error));

    public readonly Option<string> error;

    AdShowResult(Option<string> error) { this.error = error; }

    public bool isSuccess => error.isNone;

    public bool Equals(AdShowResult other) => !ReferenceEquals(other, null) && error.Equals(other.error);
    public override bool Equals(object obj) => obj is AdShowResult r && Equals(r);
    public override int GetHashCode() => error.GetHashCode();
    public override string ToString() => error.fold("AdShowResult(success)", e => $"AdShowResult(failure: {e})");
  }

  /// <summary>Shows and hides a banner.</summary>
  public sealed class BannerShowHideFns {
    readonly Fn<AdShowResult> _show;
    readonly Act _hide;

    public BannerShowHideFns(Fn<AdShowResult> show, Act hide) {
      _show = show;
      _hide = hide;
    }

    public AdShowResult show() => _show();
    public void hide() => _hide();
  }

  public static class AdNetworkProviderHelpers {
    public static void log0(AdNetwork network, string message) {
      if (Log.d.isInfo()) Log.d.info($"[{network}] {message}");
    }
  }
}
