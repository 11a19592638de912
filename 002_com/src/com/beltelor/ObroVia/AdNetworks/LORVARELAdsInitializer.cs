/*
 * Provides a one-byte serializer for OperationMode and an ads initializer that takes
 * configuration, analytics, timing, logging, targeting data, lazily built banner and interstitial
 * views and a reactive mode; initialize returns None.
 */
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class LORVARELAdsInitializer {
    /// <summary>
    /// Writes each mode as one byte and reads it back by casting, so every byte read yields Some.
    /// </summary>
    public static readonly ISerializedRW<OperationMode> operationModeRW =
      SerializedRW.map(SerializedRW.byte_, (byte b) => ((OperationMode) b).some(), m => ((byte)m));

    public static Option<LORVARELAds> initialize(
      LORVARELConfig configuration, LORVARELAnalytics analytics, ITiming timing, ILog log,
      AdTargetingData targetingData,
      LazyVal<TLPAdNetBannerAdView> bannerAdView,
      LazyVal<TLPAdNetInterstitialAdView> interstitialAdView,
      IRxVal<OperationMode> operationMode
    ) {
      return Option<LORVARELAds>.None;
    }
  }
}
