/*
 * Sets up the pony customization screen around its scene object. Init passes the screen's enum
 * name and game object to DefaultScreen, and keeps the worlds-unlocked value, rewarded ads,
 * optional in-app purchases, analytics and the lazily made dialog factory as public fields for
 * other code to read.
 */
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;

namespace Assets.Code.Screens {
  /// <summary>The pony flavor's customization screen.</summary>
  public class PonyCustomizeScreen : ScreenBehaviour {
    public class Init : DefaultScreen, GameUsableScreen {
      public readonly IRxVal<bool> unlockedAllWorlds;
      public readonly RewardedAds rewardedAds;
      public readonly Option<ITLPIAB> iab;
      public readonly LORVARELAnalytics analytics;
      public readonly LazyVal<DialogFactory> dialogFactory;

      public Init(
        PonyCustomizeScreen backing, IRxVal<bool> unlockedAllWorlds, RewardedAds rewardedAds,
        Option<ITLPIAB> iab, LORVARELAnalytics analytics, LazyVal<DialogFactory> dialogFactory
      ) : base(ScreensEnum.PonyCustomize, backing.gameObject) {
        this.unlockedAllWorlds = unlockedAllWorlds;
        this.rewardedAds = rewardedAds;
        this.iab = iab;
        this.analytics = analytics;
        this.dialogFactory = dialogFactory;
        // Runs last, after every field is set, so the screen begins disabled.
        disable();
      }

      /// <summary>
      /// This screen has no coins view, so this is always none.
      /// </summary>
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none<IScreenWithCoinsView>();
      public void Dispose() => UnityEngine.Object.Destroy(gameObject);
    }
  }
}
