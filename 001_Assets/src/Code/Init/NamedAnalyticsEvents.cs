/*
 * Defines analytics events that hold fixed event names and read-only fields, and turn those fields
 * into parameter maps for the Flurry, Firebase and Google Analytics backends. Each parameter
 * method starts from createEmptyParams and chains addAnd calls. All values become strings except
 * the Firebase price, which goes through FirebaseEvent.param.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using GenerationAttributes;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using Debug = UnityEngine.Debug;

namespace Assets.Code.Init {
    public class AE_ClaimDailyReward : IFlurryEvent {
        public readonly uint dayNumber;

        public string eventName { get { return "claim_daily_reward"; } }

        public AE_ClaimDailyReward(uint dayNumber) {
            this.dayNumber = dayNumber;
        }

        /// <summary>
        /// The day number is sent as a decimal string, so day 3 becomes "3".
        /// </summary>
        public IDictionary<string, string> flurryParams() =>
            FlurryEvent.createEmptyParams().addAnd("day_number", dayNumber.ToString());
    }

    public class AE_WorldUnlockConfirmation : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
        public enum Method : byte {
            Coins,
        }

        public readonly string worldName;
        public readonly Method method;
        public readonly bool successful;
        public readonly int price;

        public string eventName { get { return "world_unlock_confirmation"; } }

        public AE_WorldUnlockConfirmation(string worldName, Method method, bool successful, int price) {
            this.worldName = worldName;
            this.method = method;
            this.successful = successful;
            this.price = price;
        }

        /// <summary>
        /// The GA action joins the enum name with the outcome, so Coins with successful false gives
        /// "Coins failure". The world name goes last.
        /// </summary>
        public GAEvent toGA() => new GAEvent(eventName, method + " " + (successful ? "success" : "failure"), worldName);

        /// <summary>
        /// bool.ToString yields "True" or "False".
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
            FirebaseEvent.createEmptyParams()
                .addAnd("world_name", worldName.firebaseParam())
                .addAnd("method", method.ToString().firebaseParam())
                .addAnd("successful", successful.ToString().firebaseParam())
                .addAnd("price", FirebaseEvent.param(price));

        /// <summary>
        /// Uses the same keys as the Firebase params, but every value is a string, so price 250
        /// becomes "250".
        /// </summary>
        public IDictionary<string, string> flurryParams() =>
            FlurryEvent.createEmptyParams()
                .addAnd("world_name", worldName)
                .addAnd("method", method.ToString())
                .addAnd("successful", successful.ToString())
                .addAnd("price", price.ToString());
    }
}
