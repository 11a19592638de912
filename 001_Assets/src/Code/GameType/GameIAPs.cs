/*
 * Groups the game's Unity-serialized purchase definitions: no-ads, full-game, an optional
 * experience boost and a set of subscription plans. all() turns the purchases into UnvalidatedIAP
 * entries keyed as "GameIAPs.<field>", and adds the prefixed subscription plans only for the
 * Android store. OnValidate forwards editor validation to the two base purchases and to the
 * subscription plans. The nested purchase classes set default titles, prices and SKUs in their
 * constructors.
 */
using System.Linq;
using AdvancedInspector;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using System;
using UnityEngine;
using UnityEngine.Serialization;
using JetBrains.Annotations;

namespace Assets.Code.GameType {
    [Serializable, AdvancedInspector(true)]
    public class GameIAPs : IMB_OnValidate {
        [SerializeField, FormerlySerializedAs("noAds")] NoAdsIAP _noAds;
        [SerializeField, FormerlySerializedAs("fullGame")] FullGameIAP _fullGame;
        [SerializeField, NotNull] ExpBoostIAPOpt _expBoostIapOpt;
        [SerializeField, NotNull] SubscriptionPlans _subscriptionPlans;

        /// <summary>
        /// A new array is built on each access, so callers can reassign or extend the result
        /// without affecting the fields.
        /// </summary>
        UnvalidatedIAP[] baseIaps => new[] {
            new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(_noAds)}", _noAds),
            new UnvalidatedIAP($"{nameof(GameIAPs)}.{nameof(_fullGame)}", _fullGame)
        };

        public UnvalidatedIAP[] all(IAP.StoreKind store) {
            // The local copy shadows the property so that the concatenated array below can replace
            // it.
            var baseIaps = this.baseIaps;

            if (store == IAP.StoreKind.Android) {
                baseIaps = baseIaps.concat(
                    _subscriptionPlans
                        .assertIsSet(nameof(_subscriptionPlans)).all.Select(_ => _.withPrefix($"{nameof(GameIAPs)}.{nameof(_subscriptionPlans)}."))
                        .ToArray()
                );
            }
            return baseIaps;
        }

        public void OnValidate() {
            foreach (var iap in baseIaps)
                iap.iap.onValidate();
            // The null-conditional skips plan validation when the reference is null.
            _subscriptionPlans?.onValidate();
        }

        [Serializable, AdvancedInspector(true)]
        public class NoAdsIAP : PermanentIAP {
            /// <summary>
            /// These constructor values are only defaults; Unity's deserialization overwrites them
            /// with any values saved in the asset.
            /// </summary>
            public NoAdsIAP() : base(new IAPListing { title = "Turn Ads Off - Forever!" }, new Price(149), "no_ads", Option<SweetPricingGroup>.None) {}
        }

        [Serializable, AdvancedInspector(true)]
        public class FullGameIAP : PermanentIAP {
            public FullGameIAP() : base(new IAPListing { title = "Unlock All Content - Full Game Experience!" }, new Price(599), "all_content", Option<SweetPricingGroup>.None) {}
        }

        [Serializable, AdvancedInspector(true)]
        public class ExpBoostIAP : PermanentIAP {
            public ExpBoostIAP() : base(new IAPListing { title = "Experience Boost - Level Up 2x Faster!" }, new Price(99), "experience_boost", Option<SweetPricingGroup>.None) {
            }
        }

        /// <summary>
        /// A closed, non-generic subclass lets Unity serialize the generic option as a field.
        /// </summary>
        [Serializable] public class ExpBoostIAPOpt : UnityOption<ExpBoostIAP> {}

        public NoAdsIAP noAds => _noAds;
        public FullGameIAP fullGame => _fullGame;
        public ExpBoostIAPOpt expBoostIapOpt => _expBoostIapOpt;
        public SubscriptionPlans subscriptionPlans => _subscriptionPlans;
    }
}
