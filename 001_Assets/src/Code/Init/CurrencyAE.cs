/*
 * Economy events for two currencies, coins and premium currency. Both build their parameters
 * through the shared AE_Currency helper, which sets the transaction type and the signed amount.
 * Each then adds the enum name of the action behind the change.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  /// <summary>
  /// Sent as Economy_Coins; added tells whether the coins were gained or spent.
  /// </summary>
  public class AE_Coins : IFirebaseEvent {
    readonly bool added;
    readonly int currencyValue;
    readonly Action action;

    public string eventName => "Economy_Coins";

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      AE_Currency.firebaseParams(added, currencyValue).addAnd("ActionName", action.ToString().firebaseParam());

    public enum Action {
      WatchAd, DailyReward, MiniGameReward, RaceComplete, CoinPurchase, CarPart, RaceCompleteDoubleCoins, WorldPurchase
    }

    public AE_Coins(bool added, int currencyValue, Action action) {
      this.added = added;
      this.currencyValue = currencyValue;
      this.action = action;
    }
  }

  public class AE_PremiumCurrency : IFirebaseEvent {
    readonly bool added;
    readonly int currencyValue;
    readonly Action action;

    public string eventName => "Economy_PremiumCurrency";

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      AE_Currency.firebaseParams(added, currencyValue).addAnd("ActionName", action.ToString().firebaseParam());

    public enum Action {
      PremiumCurrencyPurchase
    }

    public AE_PremiumCurrency(bool added, int currencyValue, Action action) {
      this.added = added;
      this.currencyValue = currencyValue;
      this.action = action;
    }
  }

  public static class AE_Currency {
    /// <summary>
    /// The sign comes from added, not from the value: adding 50 gives Source and "50", spending 50
    /// gives Sink and "-50". An already negative value is flipped, so added false with -50 yields
    /// "50".
    /// </summary>
    public static IDictionary<string, OneOf<string, long, double>> firebaseParams(bool added, int currencyValue) =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("TransactionType", (added ? "Source" : "Sink").firebaseParam())
                   .addAnd("CurrencyValue", (added ? currencyValue : -currencyValue).ToString().firebaseParam());
  }
}
