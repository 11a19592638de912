using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.beltarix {
  public interface IBeltarixMediation {
    IRxVal<bool> videoAvailable { get; }
    IRxVal<bool> interstitialAvailable { get; }
    bool isVideoAvailable();
    bool isInterstitialAvailable();
    void showExitAd();
    /// <summary>None when no ad is loaded; otherwise completes with how the ad was closed.</summary>
    Option<Future<BeltarixApi.AdCloseResult>> showInterstitial(string placementName);
    Option<Future<BeltarixApi.AdCloseResult>> showVideo(string spotName);
  }

  public interface IBeltarixOfferWall {
    bool isOfferwallAvailable();
    /// <summary>Completes with the first offerwall result after it is opened.</summary>
    Future<BeltarixApi.FyberResult> showOfferWall();
    IObservable<BeltarixApi.FyberResult> onOfferwallResult { get; }
  }
}
