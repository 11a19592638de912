/*
 * Analytics event for a tap on a main-menu control, sent as MainMenu with the tapped button's enum
 * name.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_MainMenu : IFirebaseEvent {
    readonly Button button;

    public string eventName => "MainMenu";

    /// <summary>
    /// UserTap is the enum member name, e.g. Button.Shop is sent as "Shop", so renaming a member
    /// changes the reported value.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("UserTap", button.ToString().firebaseParam());

    public AE_MainMenu(Button button) {
      this.button = button;
    }

    public enum Button {
      CoinsView, PremiumCurrencyView, MiniGames, Play, Settings, Info, WatchVideo,
      GPGS, Achievements, LeaderboardTotalCoins, LeaderboardMaxCoins, Shop
    }
  }
}
