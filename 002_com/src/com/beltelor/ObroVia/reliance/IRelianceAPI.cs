using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.reliance {
  /// <summary>The partner SDK of the ralletec builds: its remote values and its ads.</summary>
  public interface IRelianceAPI {
    IRelianceConfigs configs { get; }
    IRelianceMediation mediation(IRxVal<OperationMode> mode, LORVARELAnalytics analytics);
  }

  /// <summary>Values set on the partner's server; Left says why a value is missing or unreadable.</summary>
  public interface IRelianceConfigs {
    Either<string, string> getString(string key);
    Either<string, bool> parseBool(string key);
    Either<string, int> parseInt(string key);
    Either<string, uint> parseUInt(string key);
    Either<string, float> parseFloat(string key);
  }

  public interface IRelianceMediation {
    IRxVal<bool> rewardedAdAvailable { get; }
    /// <summary>Starts a rewarded video; its result says whether it was watched to the end.</summary>
    RewardedAdResult showRewarded(RewardedPlacement placement);
    /// <summary>Shows an interstitial if one is ready and the operation mode allows it.</summary>
    bool showInterstitial(InterstitialPlacement placement);
  }
}
