/*
 * Starts the advanced flavor by handing the generic init three factories: an ads part given an
 * empty set of screens, a screens part with no car unlock controller, the coins view off, no shop
 * button and a fresh ref with no selected car, and the base purchases part built from the game's
 * purchases.
 */
using System.Collections;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The advanced flavor: the common ads part with the promotion, the menu screens without coins or
  /// a shop, and the common purchases.
  /// </summary>
  public class MainControllerAdvanced : MainController<AdsInitPart, ScreensInitPart, PurchasesInitPart> {
    /// <summary>
    /// The generic init calls these factories in turn, one frame apart: first ads, then screens,
    /// then purchases.
    /// </summary>
    public static IEnumerator init(
      MainControllerInitArgs args, AdvancedMotoGameConfig gameConfig, DataForGameTypeAdvanced gameData
    ) =>
      init(
        args.commonArgs,
        () => new AdsInitPart(new AdsInitPartArgs(
          args.offerwall, args.ads, args.analytics, args.gameConfigCommon, args.adsDisabled, args.ggPromotion,
          args.relianceApi
        ), ImmutableHashSet<ScreensEnum>.Empty),
        (selectedWorld, ads) => new ScreensInitPart(new ScreensInitPartArgs(
          args, gameData, selectedWorld, ads, gameConfig, F.none<LazyVal<CarUnlocksController>>(),
          false, args.commonArgs.modelsInitPart.allCars, args.leaderboardsAchievementsOpt, args.relianceApi,
          RxRef.a(F.none<CarsSkinModel>())
        ), F.none<GameObject>()),
        screens => new PurchasesInitPart(new PurchasesInitPartArgs(args, gameData.gameIAPs, screens))
      );
  }
}
