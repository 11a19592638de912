/*
 * Holds one subscription plan as Unity-serialized data: its price, Android SKU and Google Play
 * billing period. The values are set once in the constructor and exposed through read-only
 * properties.
 */
using System;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace Assets.Code.GameType {
    [Serializable]
    public class SubscriptionPlan {
        [SerializeField] Price _price;
        [SerializeField] string _androidSku;
        [SerializeField] SubscriptionIAP.GooglePlay.BillingPeriod _googlePlayBillingPeriod;

        public Price price => _price;
        public string androidSku => _androidSku;
        public SubscriptionIAP.GooglePlay.BillingPeriod googlePlayBillingPeriod => _googlePlayBillingPeriod;

        /// <summary>
        /// No argument is checked, so a null SKU or a default billing period is stored as given.
        /// </summary>
        public SubscriptionPlan(
            Price price, string androidSku,
            SubscriptionIAP.GooglePlay.BillingPeriod googlePlayBillingPeriod
        ) {
            _price = price;
            _androidSku = androidSku;
            _googlePlayBillingPeriod = googlePlayBillingPeriod;
        }
    }
}
