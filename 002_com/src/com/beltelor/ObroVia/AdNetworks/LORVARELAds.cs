using System;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// The maker's ads once they are up: rewarded videos, the banner and the offerwall. The operation
  /// mode is followed at every call, so rewarded videos stop as soon as the mode turns to NoAds.
  /// </summary>
  public sealed class LORVARELAds : RewardedAds {
    readonly RewardedAds rewarded;
    public readonly IRxVal<OperationMode> operationMode;
    /// <summary>The network whose banner is on screen, if any.</summary>
    public readonly IRxVal<Option<AdNetwork>> bannerShowing;
    public readonly Option<LazyVal<TlpOfferwall>> offerwall;

    public LORVARELAds(
      RewardedAds rewarded, IRxVal<OperationMode> operationMode,
      IRxVal<Option<AdNetwork>> bannerShowing, Option<LazyVal<TlpOfferwall>> offerwall
    ) {
      this.rewarded = rewarded;
      this.operationMode = operationMode;
      this.bannerShowing = bannerShowing;
      this.offerwall = offerwall;
    }

    public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) =>
      operationMode.value.rewardedAllowed()
        ? rewarded.showRewarded(analyticsScreenName, placement)
        : F.none<RewardedAdResult>();

    public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) =>
      operationMode.flatMap(mode =>
        mode.rewardedAllowed()
          ? rewarded.rewardedAdAvailable(placement)
          : RxVal.cached(AdAvailability.NotAvailable)
      );
  }

  /// <summary>What the ad networks may know about the player to choose the ads.</summary>
  public struct AdTargetingData : IEquatable<AdTargetingData> {
    public readonly Option<Gender> gender;
    public readonly Option<Age> age;
    /// <summary>Whether the player's data may be used to pick the ads, as the consent allows.</summary>
    public readonly bool dataCollectionAllowed;

    public AdTargetingData(Option<Gender> gender, Option<Age> age, bool dataCollectionAllowed) {
      this.gender = gender;
      this.age = age;
      this.dataCollectionAllowed = dataCollectionAllowed;
    }

    /// <summary>Only ads that are fit for children under 13 may be shown without the data.</summary>
    public bool childDirected => !dataCollectionAllowed || age.exists(a => a.value < Age.CONSENT_AGE);

    public bool Equals(AdTargetingData other) =>
      gender.Equals(other.gender) && age.Equals(other.age) && dataCollectionAllowed == other.dataCollectionAllowed;
    public override bool Equals(object obj) => obj is AdTargetingData d && Equals(d);
    public override int GetHashCode() => HashCode.Combine(gender, age, dataCollectionAllowed);
    public override string ToString() =>
      $"{nameof(AdTargetingData)}(gender: {gender}, age: {age}, dataCollectionAllowed: {dataCollectionAllowed})";
  }
}
