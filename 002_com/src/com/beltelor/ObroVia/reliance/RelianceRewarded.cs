/*
 * Wraps the mediation's rewarded ads with per-placement limits. Availability reports LimitReached
 * once a placement's limit is hit, showing is refused then, and each finished video is counted
 * toward the limit.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Reactive;

 namespace com.beltelor.ObroVia.reliance {
    public class RelianceRewarded : RewardedAds {
        readonly IRelianceMediation relianceMediation;
        readonly RelianceRewardedLimits limits;

        public RelianceRewarded(IRelianceMediation relianceMediation, RelianceRewardedLimits limits) {
            this.relianceMediation = relianceMediation;
            this.limits = limits;
        }

        /// <summary>
        /// Placements without a limit map the mediation flag directly; limited ones re-evaluate
        /// when the placement model changes, and a reached limit overrides availability.
        /// </summary>
        public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement rewardedPlacement) =>
            limits.getLimit(rewardedPlacement).fold(
                () => relianceMediation.rewardedAdAvailable.map(_ => AdAvailabilityExt.toAvailability(_)),
                p => relianceMediation.rewardedAdAvailable.zip(
                    p.placementModel.map(_ => p.limitReached), (adAvailable, limitReached) =>
                    limitReached ? AdAvailability.LimitReached :
                    adAvailable ? AdAvailability.Available : AdAvailability.NotAvailable
                )
            );

        public Option<RewardedAdResult> showRewarded(string analyticsScreenName, RewardedPlacement placement) {
            var limit = limits.getLimit(placement);
            // A placement with no limit counts as allowed; with the limit reached the mediation is
            // not called and None is returned.
            var resultOpt = limit.fold(true, l => ! l.limitReached).opt(
                () => relianceMediation.showRewarded(placement)
            );
            foreach (var result in resultOpt) {
                // The watch is counted once the video finishes, whatever value it completes with.
                foreach (var l in limit) result.videoWatched.onComplete(_ => l.videoWatched());
            }
            return resultOpt;
        }
    }
}
