/*
 * Wires the pony game type into the generic main-controller startup by handing the shared init
 * routine three factory callbacks. The ads part is created first. The screens part is then built
 * from the selected world and that ads part. The purchases part is built last from the screens
 * part, so each factory depends on the one before it.
 */
using System.Collections;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  public class MainControllerPony : MainController<AdsInitPart, ScreensInitPartPony, PurchasesInitPartPony> {
    public static IEnumerator init(MainControllerInitArgs args, DataForGameTypePony gameData) {
      return init(
        args.commonArgs,
        () => new AdsInitPart(new AdsInitPartArgs(
          args.offerwall, args.ads, args.analytics, args.gameConfigCommon, args.adsDisabled, F.none<Ads.GreedyGame.GreedyGamePromotion.Init>(),
          args.relianceApi
        ), ImmutableHashSet<ScreensEnum>.Empty),
        (IRxRef<WorldModel> selectedWorld, AdsInitPart adsPart) => {
          // The car unlock controller and the skin model ref are both passed as empty options, and
          // no game-specific config is given.
          var screensArgs = new ScreensInitPartArgs(
            args, gameData, selectedWorld, adsPart, 
            NoGameSpecificConfig.instance,
            F.none<LazyVal<global::Code.Screens.Forwarded.CarUnlocksController>>(),
            true, args.commonArgs.modelsInitPart.allCars, args.leaderboardsAchievementsOpt,
            args.relianceApi,
            RxRef.a(F.none<CarsSkinModel>())
          );
          // The screen gets a fresh clone of the pony prefab and reuses the rewarded ads from the
          // ads part passed into this callback.
          var ponyCustomizeScreen = new PonyCustomizeScreen.Init(
            gameData.ponyScreenPrefab.clone(),
            args.unlockedFeatures.unlockedAllWorlds,
            adsPart.rewardedAds, args.iab, args.analytics, args.dialogFactory
          );

          // The pony screens part carries both the shared screen arguments and the customize
          // screen, and the purchases factory below receives this object.
          return new ScreensInitPartPony(screensArgs, ponyCustomizeScreen);
        },
        screensPart => new PurchasesInitPartPony(
          new PurchasesInitPartArgs(args, gameData.gameIAPs, screensPart), screensPart
        )
      );
    }
  }
}
