// Stand-in for the partner SDK that the ralletec builds use for remote values and ads: its server
// is not reached from here, so there are no remote values and no ad is ever ready.
using System;
using System.Collections.Generic;

namespace Reliance {
  public static class RelianceSDK {
    public static IReadOnlyDictionary<string, string> RemoteConfig { get; } = new Dictionary<string, string>();

    public static bool IsRewardedAdReady(string placement) => false;
    /// <summary>No video plays; the callback hears at once that none was watched.</summary>
    public static void ShowRewardedAd(string placement, Action<bool> onClosed) => onClosed(false);

    public static bool IsInterstitialReady(string placement) => false;
    public static void ShowInterstitial(string placement) {}
  }
}
