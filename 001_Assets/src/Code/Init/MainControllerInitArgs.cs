/*
 * Holds twenty-three readonly references as one value object. All of them are set once through the
 * constructor, and one further property is computed from commonArgs. ToString, GetHashCode and
 * Equals all walk the same fields in the same order, so two instances are equal only when every
 * field compares equal. The computed somethingEverPurchased takes part in none of the three. A new
 * field has to be added to the constructor, ToString, GetHashCode and Equals together, so that
 * equal instances keep hashing alike.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.reliance;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.u3d_gps_bridge;
using UnityEngine;

namespace Assets.Code.Init
{
    /// <summary>
    /// Implementing IEquatable gives callers a typed Equals that needs no cast, while == and !=
    /// reach the same field-by-field comparison through Equals(object).
    /// </summary>
    public class MainControllerInitArgs : IEquatable<MainControllerInitArgs>
    {
        public readonly ScreensBinding screens;
        /// <summary>
        /// The Option-typed fields (iab, ggPromotion, subscriptions, leaderboardsAchievementsOpt)
        /// can hold no value. GetHashCode and Equals call their methods directly, with no null
        /// guard.
        /// </summary>
        public readonly Option<ITLPIAB> iab;
        public readonly RateUs rateUs;
        public readonly RectTransform additionalButtonsPanel;
        public readonly OfferwallButtonPositions offerwall;
        public readonly UnlockedFeatures unlockedFeatures;
        public readonly LORVARELAnalytics analytics;
        public readonly AdsSubsystem ads;
        public readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;
        public readonly GameConfigCommon gameConfigCommon;
        public readonly LazyVal<DialogFactory> dialogFactory;
        public readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig;
        public readonly Subject<ScreenEvent> eventStream;
        public readonly MainControllerCommonArgs commonArgs;

        /// <summary>
        /// This is not stored. It reads commonArgs.modelsInitPart on every access, so it reflects
        /// whatever that object holds at that moment, and it is excluded from equality, hashing and
        /// ToString.
        /// </summary>
        public IRxVal<bool> somethingEverPurchased => commonArgs.modelsInitPart.somethingEverPurchased;
        public readonly ScreenController<
            GameUsableScreen, ScreenEvent, ScreensEnum
        >.IgnoreBackClicks ignoreBackPresses;
        public readonly Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion;
        public readonly LoadingCoverBinding loadingCoverBinding;
        public readonly Option<ISubscriptionHandler> subscriptions;
        public readonly IRxVal<bool> adsDisabled;
        public readonly IGpsBinding gpsBinding;
        public readonly Transform canvasTransform;
        public readonly IRelianceAPI relianceApi;
        public readonly Option<LeaderboardsAchievements> leaderboardsAchievementsOpt;

        /// <summary>
        /// Assigns each argument to its matching readonly field, with no validation. After
        /// construction the references cannot be reassigned, though the objects they point to, such
        /// as eventStream, can still change.
        /// </summary>
        public MainControllerInitArgs(ScreensBinding screens, Option<ITLPIAB> iab,
            RateUs rateUs,
            RectTransform additionalButtonsPanel,
            OfferwallButtonPositions offerwall,
            UnlockedFeatures unlockedFeatures, LORVARELAnalytics analytics, AdsSubsystem ads,
            IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
            GameConfigCommon gameConfigCommon,
            LazyVal<DialogFactory> dialogFactory,
            IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig,
            Subject<ScreenEvent> eventStream, MainControllerCommonArgs commonArgs,
            ScreenController<
                GameUsableScreen, ScreenEvent, ScreensEnum
            >.IgnoreBackClicks ignoreBackPresses,
            Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion,
            LoadingCoverBinding loadingCoverBinding,
            Option<ISubscriptionHandler> subscriptions,
            IRxVal<bool> adsDisabled,
            IGpsBinding gpsBinding,
            Transform canvasTransform,
            IRelianceAPI relianceApi,
            Option<LeaderboardsAchievements> leaderboardsAchievementsOpt
        ) {
            this.screens = screens;
            this.iab = iab;
            this.rateUs = rateUs;
            this.additionalButtonsPanel = additionalButtonsPanel;
            this.offerwall = offerwall;
            this.unlockedFeatures = unlockedFeatures;
            this.analytics = analytics;
            this.ads = ads;
            this.lorvarelConfig = lorvarelConfig;
            this.gameConfigCommon = gameConfigCommon;
            this.dialogFactory = dialogFactory;
            this.lorvarelXPromoConfig = lorvarelXPromoConfig;
            this.eventStream = eventStream;
            this.commonArgs = commonArgs;
            this.ignoreBackPresses = ignoreBackPresses;
            this.ggPromotion = ggPromotion;
            this.loadingCoverBinding = loadingCoverBinding;
            this.subscriptions = subscriptions;
            this.adsDisabled = adsDisabled;
            this.gpsBinding = gpsBinding;
            this.canvasTransform = canvasTransform;
            this.relianceApi = relianceApi;
            this.leaderboardsAchievementsOpt = leaderboardsAchievementsOpt;
        }

        /// <summary>
        /// String.Concat over objects calls ToString on each argument and treats a null argument as
        /// an empty string. A missing dependency therefore prints as "name: " followed directly by
        /// the separator, instead of throwing.
        /// </summary>
        public override string ToString() => string.Concat(
            "MainControllerInitArgs(",
            "screens: ", screens, ", ",
            "iab: ", iab, ", ",
            "rateUs: ", rateUs, ", ",
            "additionalButtonsPanel: ", additionalButtonsPanel, ", ",
            "offerwall: ", offerwall, ", ",
            "unlockedFeatures: ", unlockedFeatures, ", ",
            "analytics: ", analytics, ", ",
            "ads: ", ads, ", ",
            "lorvarelConfig: ", lorvarelConfig, ", ",
            "gameConfigCommon: ", gameConfigCommon, ", ",
            "dialogFactory: ", dialogFactory, ", ",
            "lorvarelXPromoConfig: ", lorvarelXPromoConfig, ", ",
            "eventStream: ", eventStream, ", ",
            "commonArgs: ", commonArgs, ", ",
            "ignoreBackPresses: ", ignoreBackPresses, ", ",
            "ggPromotion: ", ggPromotion, ", ",
            "loadingCoverBinding: ", loadingCoverBinding, ", ",
            "subscriptions: ", subscriptions, ", ",
            "adsDisabled: ", adsDisabled, ", ",
            "gpsBinding: ", gpsBinding, ", ",
            "canvasTransform: ", canvasTransform, ", ",
            "relianceApi: ", relianceApi, ", ",
            "leaderboardsAchievementsOpt: ", leaderboardsAchievementsOpt,
            ")"
        );

        /// <summary>
        /// Folds each field into a running value as hash = hash * 397 XOR fieldHash, in declaration
        /// order. For example, a screens hash of 1 followed by an iab hash of 2 gives 0 * 397 ^ 1 =
        /// 1, then 1 * 397 ^ 2 = 399. A null reference field contributes 0.
        /// </summary>
        public override int GetHashCode() {
            // Multiplying by 397 over many fields overflows int quickly. Unchecked makes it wrap
            // around instead of throwing an OverflowException in a checked build.
            unchecked {
                var hashCode = 0;
                // For fields whose type overloads ==, such as the Unity transforms, the != null
                // test goes through that overload. Unity's overload also reports destroyed objects
                // as null. The fields tested with ReferenceEquals check only the raw reference.
                hashCode = (hashCode * 397) ^ (screens != null ? screens.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ iab.GetHashCode();
                hashCode = (hashCode * 397) ^ (rateUs != null ? rateUs.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (additionalButtonsPanel != null ? additionalButtonsPanel.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (offerwall != null ? offerwall.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (unlockedFeatures != null ? unlockedFeatures.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(analytics, null) ? analytics.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ads != null ? ads.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(lorvarelConfig, null) ? lorvarelConfig.GetHashCode() : 0);
                // gameConfigCommon is hashed without any null test, like the Option fields.
                hashCode = (hashCode * 397) ^ gameConfigCommon.GetHashCode();
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(dialogFactory, null) ? dialogFactory.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(lorvarelXPromoConfig, null) ? lorvarelXPromoConfig.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(eventStream, null) ? eventStream.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (commonArgs != null ? commonArgs.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(ignoreBackPresses, null) ? ignoreBackPresses.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ggPromotion.GetHashCode();
                hashCode = (hashCode * 397) ^ (loadingCoverBinding != null ? loadingCoverBinding.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ subscriptions.GetHashCode();
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(adsDisabled, null) ? adsDisabled.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(gpsBinding, null) ? gpsBinding.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (canvasTransform != null ? canvasTransform.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (!ReferenceEquals(relianceApi, null) ? relianceApi.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ leaderboardsAchievementsOpt.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Compares fields with each field's own Equals, in declaration order, and stops at the
        /// first mismatch. The left-hand field is the receiver, so the comparison semantics come
        /// from each field type's Equals, whether by reference or by value.
        /// </summary>
        public bool Equals(MainControllerInitArgs other) => screens.Equals(other.screens) && iab.Equals(other.iab) && rateUs.Equals(other.rateUs) && additionalButtonsPanel.Equals(other.additionalButtonsPanel) && offerwall.Equals(other.offerwall) && unlockedFeatures.Equals(other.unlockedFeatures) && analytics.Equals(other.analytics) && ads.Equals(other.ads) && lorvarelConfig.Equals(other.lorvarelConfig) && gameConfigCommon.Equals(other.gameConfigCommon) && dialogFactory.Equals(other.dialogFactory) && lorvarelXPromoConfig.Equals(other.lorvarelXPromoConfig) && eventStream.Equals(other.eventStream) && commonArgs.Equals(other.commonArgs) && ignoreBackPresses.Equals(other.ignoreBackPresses) && ggPromotion.Equals(other.ggPromotion) && loadingCoverBinding.Equals(other.loadingCoverBinding) && subscriptions.Equals(other.subscriptions) && adsDisabled.Equals(other.adsDisabled) && gpsBinding.Equals(other.gpsBinding) && canvasTransform.Equals(other.canvasTransform) && relianceApi.Equals(other.relianceApi) && leaderboardsAchievementsOpt.Equals(other.leaderboardsAchievementsOpt);
        /// <summary>
        /// Handles the cases the typed overload does not. A null argument returns false, and the
        /// same instance returns true without any field comparison.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The is check also accepts derived classes, then falls through to the field-by-field
            // comparison.
            return obj is MainControllerInitArgs && Equals((MainControllerInitArgs) obj);
        }
        /// <summary>
        /// With two arguments and no matching instance method, this call binds to
        /// object.Equals(object, object). That method returns true for two nulls, false when only
        /// one side is null, and otherwise calls the virtual Equals(object) above.
        /// </summary>
        public static bool operator ==(MainControllerInitArgs left, MainControllerInitArgs right) => Equals(left, right);
        /// <summary>
        /// Always returns the negation of ==, so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(MainControllerInitArgs left, MainControllerInitArgs right) => !Equals(left, right);
    }
}
