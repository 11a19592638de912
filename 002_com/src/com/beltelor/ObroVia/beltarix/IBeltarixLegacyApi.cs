/*
 * Declares ad, video, cross-promo, offerwall and rating calls: availability checks return a bool
 * at once, while showing an ad, video or offerwall returns a Future of its result.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.beltarix
{
  public interface IBeltarixLegacyApi
  {
    IRxVal<bool> videoAvailable { get; }
    bool isVideoAvailable();
    bool isAdAvailable();
    void showExitAd();

    bool isCrossPromoAvailable();
    void showCrossPromo();

    Future<BeltarixApi.AdCloseResult> showAd();
    Future<BeltarixApi.AdCloseResult> showVideo();

    bool isOfferwallAvailable();
    Future<BeltarixApi.FyberResult> showOfferWall();

    IObservable<BeltarixApi.FyberResult> onOfferwallResult { get; }

    void rateUs();
  }
}
