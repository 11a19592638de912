using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The cars game's screens: the menu screens of every flavor, with the start screen's shop button,
  /// and the currency views that hide their button to the shop while the shop screen is shown.
  /// </summary>
  public class ScreensInitPartFKR : ScreensInitPart {
    public class ScreensInitPartArgsFKR {
      public readonly ScreensInitPartArgs common;
      public readonly DataForGameTypeFKR gameData;
      public readonly FKRsGameConfig gameConfig;
      public readonly FKRsStateModel gameState;
      public readonly CurrencyModule.LotteryScreenPrefab lotteryScreen;
      public readonly DailyRewards dailyRewards;
      /// <summary>Completed by the screens with whether the currency views hide their plus button.</summary>
      public readonly Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise;
      public readonly LazyVal<BuyBoxButton.Init> buyBoxButton;
      public readonly ShopDialog createShopDialog;
      public readonly Option<LevelUpModule.Init> levelUpModule;
      public readonly VirtualCoinsModule.Init coinsModule;
      public readonly Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt;

      public ScreensInitPartArgsFKR(
        ScreensInitPartArgs common, DataForGameTypeFKR gameData, FKRsGameConfig gameConfig,
        FKRsStateModel gameState, CurrencyModule.LotteryScreenPrefab lotteryScreen, DailyRewards dailyRewards,
        Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise, LazyVal<BuyBoxButton.Init> buyBoxButton,
        ShopDialog createShopDialog, Option<LevelUpModule.Init> levelUpModule,
        VirtualCoinsModule.Init coinsModule, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
      ) {
        this.common = common;
        this.gameData = gameData;
        this.gameConfig = gameConfig;
        this.gameState = gameState;
        this.lotteryScreen = lotteryScreen;
        this.dailyRewards = dailyRewards;
        this.disableCurrencyViewPlusIconPromise = disableCurrencyViewPlusIconPromise;
        this.buyBoxButton = buyBoxButton;
        this.createShopDialog = createShopDialog;
        this.levelUpModule = levelUpModule;
        this.coinsModule = coinsModule;
        this.premiumCurrencyModuleOpt = premiumCurrencyModuleOpt;
      }
    }

    /// <summary>The shop screen; None while the build has no shop screen.</summary>
    public readonly Option<GameUsableScreen> shopScreen = F.none<GameUsableScreen>();

    public ScreensInitPartFKR(ScreensInitPartArgsFKR fkr) : base(fkr.common, fkr.gameData.shopButtonOpt.value) {
      disableCurrencyViewPlusIconPromise = fkr.disableCurrencyViewPlusIconPromise;
    }

    readonly Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise;

    /// <summary>On the shop screen the currency views need no button that leads to the shop.</summary>
    protected override void onStart(Screens.ScreenController controller) =>
      disableCurrencyViewPlusIconPromise.complete(controller.currentScreen.map(s => s.screenType == ScreensEnum.Shop));
  }
}
