/*
 * Bundles the seven dependencies that the ads set-up step receives into one immutable value with
 * value semantics. Each field is set once in the constructor. ToString, GetHashCode, Equals and
 * the operators all walk the same fields in declaration order, so two instances built from equal
 * parts compare and hash as equal.
 */
using Assets.Code.Ads.GreedyGame;

using System;

using Assets.Code.Configuration;

using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.reliance;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  public class AdsInitPartArgs : IEquatable<AdsInitPartArgs> {
    public readonly OfferwallButtonPositions offerwall;
    public readonly AdsSubsystem subsystem;
    public readonly LORVARELAnalytics analytics;
    public readonly GameConfigCommon gameConfig;
    public readonly IRxVal<bool> adsDisabled;
    public readonly Option<GreedyGamePromotion.Init> ggPromotion;
    public readonly IRelianceAPI relianceApi;

    public AdsInitPartArgs(
      OfferwallButtonPositions offerwall, AdsSubsystem subsystem, 
      LORVARELAnalytics analytics, GameConfigCommon gameConfig, IRxVal<bool> adsDisabled, 
      Option<GreedyGamePromotion.Init> ggPromotion, 
      IRelianceAPI relianceApi
    ) {
      this.offerwall = offerwall;
      this.subsystem = subsystem;
      this.analytics = analytics;
      this.gameConfig = gameConfig;
      this.adsDisabled = adsDisabled;
      this.ggPromotion = ggPromotion;
      this.relianceApi = relianceApi;
    }

    /// <summary>
    /// Prints all seven fields in declaration order, each through its own string conversion.
    /// </summary>
    public override string ToString() =>
      $"{nameof(AdsInitPartArgs)}(" +
      $"offerwall: {offerwall}, subsystem: {subsystem}, analytics: {analytics}, " +
      $"gameConfig: {gameConfig}, adsDisabled: {adsDisabled}, ggPromotion: {ggPromotion}, " +
      $"relianceApi: {relianceApi}" +
      $")";

    /// <summary>
    /// Folds each field's hash by multiplying the running total by 397 and XOR-ing in the next
    /// hash, with null fields counting as 0. For example, a first hash of 5 gives 5, then the next
    /// step gives 1985 XOR h2. Overflow wraps in the default unchecked context.
    /// </summary>
    public override int GetHashCode() {
      var hashCode = 0;
      hashCode = (hashCode * 397) ^ (offerwall != null ? offerwall.GetHashCode() : 0);
      hashCode = (hashCode * 397) ^ (subsystem != null ? subsystem.GetHashCode() : 0);
      hashCode = (hashCode * 397) ^ (analytics != null ? analytics.GetHashCode() : 0);
      hashCode = (hashCode * 397) ^ gameConfig.GetHashCode();
      hashCode = (hashCode * 397) ^ (adsDisabled != null ? adsDisabled.GetHashCode() : 0);
      hashCode = (hashCode * 397) ^ ggPromotion.GetHashCode();
      hashCode = (hashCode * 397) ^ (relianceApi != null ? relianceApi.GetHashCode() : 0);
      return hashCode;
    }

    /// <summary>
    /// Two instances are equal only when every one of the seven fields reports equal under its own
    /// Equals.
    /// </summary>
    public bool Equals(AdsInitPartArgs other) =>
      offerwall.Equals(other.offerwall) && subsystem.Equals(other.subsystem) && 
      analytics.Equals(other.analytics) && gameConfig.Equals(other.gameConfig) && 
      adsDisabled.Equals(other.adsDisabled) && ggPromotion.Equals(other.ggPromotion) && 
      relianceApi.Equals(other.relianceApi);

    /// <summary>
    /// Returns false for null and true for the same reference before checking the type and
    /// comparing fields.
    /// </summary>
    public override bool Equals(object obj) => 
      obj is null ? false : 
      ReferenceEquals(this, obj) ? true : 
      obj is AdsInitPartArgs && Equals((AdsInitPartArgs) obj);

    /// <summary>
    /// Goes through static object.Equals, which returns true for two nulls and false when only one
    /// side is null; otherwise it calls the overridden Equals(object).
    /// </summary>
    public static bool operator ==(AdsInitPartArgs left, AdsInitPartArgs right) => Equals(left, right);
    public static bool operator !=(AdsInitPartArgs left, AdsInitPartArgs right) => !Equals(left, right);
  }
}
