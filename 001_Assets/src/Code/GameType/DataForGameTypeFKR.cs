/*
 * Holds the inspector-set configuration for one game type: the currency, mini-game, customization,
 * level-up and weapon-upgrade data, plus the screen prefabs for regular and SolvoNor worlds.
 * Optional pieces are stored in serialized option wrappers and exposed as Option values. allIAPs
 * adds to the base list of purchases one entry per coin pack and one per premium currency pack,
 * each named by its 1-based position. onObjectValidate checks that related fields agree with each
 * other and yields one error message for each mismatch instead of stopping at the first.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.GameType {
  public class DataForGameTypeFKR : DataForGameType, OnObjectValidate {
    const string warningForConfigValueOverride =
      "This value will only be used if the game won't be able " +
      "to download configs from the server. If you set " +
      "this, make sure the same settings are set in the server configuration";

    #region UnityOptions

    [SerializeField] UnityOptionMiniGames _miniGamesData;
    public Option<FreeCoinsBindingPrefab> freeCoinsButton => _freeCoinsButton.value;

    [FormerlySerializedAs("currencyModule"), SerializeField]
    CurrencyModule _currencyModule;

    [Help(HelpType.Warning, warningForConfigValueOverride), SerializeField]
    UnityOptionFloat _baseCarWinningChanceOpt;

    [Help(HelpType.Warning, warningForConfigValueOverride), SerializeField]
    UnityOptionUIntArray _guaranteedCarWinningAfterOpt;

    #endregion

    public override Option<MiniGamesData> miniGamesData => _miniGamesData;

    [SerializeField, NotNull]
    UnityOptionCustomizationData _customizableCarData;

    public override Option<CustomizationData> customizationData => _customizableCarData.value;
    public CurrencyModule currencyModule => _currencyModule;
    public UnityOptionFloat baseCarWinningChanceOpt => _baseCarWinningChanceOpt;
    public UnityOptionUIntArray guaranteedCarWinningAfterOpt => _guaranteedCarWinningAfterOpt;

    /// <summary>
    /// Defaults to true for new assets and is wrapped in a new UseFirstTimeExperience on every
    /// read.
    /// </summary>
    [SerializeField] bool _useFirstTimeExperience = true;
    public override UseFirstTimeExperience useFirstTimeExperience =>
      new UseFirstTimeExperience(_useFirstTimeExperience);

    [SerializeField] bool _dailyCarRewardEnabled = true;
    public DailyCarRewardEnabled dailyCarRewardEnabled =>
      new DailyCarRewardEnabled(_dailyCarRewardEnabled);

    [SerializeField] UnityOptionBeltarixItems _beltarixItems;
    public UnityOptionBeltarixItems beltarixItems => _beltarixItems;

    [SerializeField] UnityOptionFkrsGameCfgDataSO _fkrDefaultConfigOverride;
    public UnityOptionFkrsGameCfgDataSO fkrDefaultConfigOverride => _fkrDefaultConfigOverride;

    [SerializeField] UnityOptionFreeCoinsBinding _freeCoinsButton;

    [SerializeField, NotNull] FreeCoinsPopupPrefab _freeCoinsPopup;
    public FreeCoinsPopupPrefab freeCoinsPopup => _freeCoinsPopup;
    /// <summary>
    /// Always returns Some because the popup field is required, unlike the option-wrapped fields
    /// beside it.
    /// </summary>
    public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup => _freeCoinsPopup.some();

    [SerializeField, NotNull] LevelUpModuleOption _levelUpModule;
    public override Option<LevelUpModule> maybeLevelUpModule => _levelUpModule.value;

    [SerializeField, NotNull] UnityOptionWeaponUpgradeData _weaponData;
    public UnityOptionWeaponUpgradeData weaponData => _weaponData;
    public override Option<WeaponUpgradeData> maybeWeaponUpgrade => weaponData.value;

    [SerializeField, NotNull] UnityOptionGameObject _shopButtonOpt;
    public UnityOptionGameObject shopButtonOpt => _shopButtonOpt;

    [SerializeField, NotNull] CarSelectScreenPrefab _carSelectScreen = new CarSelectScreenPrefab();
    /// <summary>The screen where a world's cars are picked and unlocked.</summary>
    public CarSelectScreenPrefab carSelectScreen => _carSelectScreen;

    [System.Serializable] public class CarSelectScreenPrefab : TagPrefab<CarSelectScreen> {}

    [SerializeField, NotNull] SolvoNorCarSelectScreenPrefab _solvoNorCarSelectScreen = new SolvoNorCarSelectScreenPrefab();
    /// <summary>The car select screen of the SolvoNor worlds.</summary>
    public SolvoNorCarSelectScreenPrefab solvoNorCarSelectScreen => _solvoNorCarSelectScreen;

    [System.Serializable] public class SolvoNorCarSelectScreenPrefab : TagPrefab<CarSelectScreenSolvonor> {}

    [SerializeField, NotNull] PlayScreenPrefab _playScreen = new PlayScreenPrefab();
    public PlayScreenPrefab playScreen => _playScreen;
    [SerializeField, NotNull] PlayScreenPrefab _solvoNorPlayScreen = new PlayScreenPrefab();
    /// <summary>The play screen of the SolvoNor worlds.</summary>
    public PlayScreenPrefab solvoNorPlayScreen => _solvoNorPlayScreen;

    [SerializeField, NotNull] LevelFinishedScreenPrefab _levelFinishedScreen = new LevelFinishedScreenPrefab();
    /// <summary>The screen after a level of a world.</summary>
    public LevelFinishedScreenPrefab levelFinishedScreen => _levelFinishedScreen;
    [SerializeField, NotNull] LevelFinishedScreenPrefab _solvoNorLevelFinishedScreen = new LevelFinishedScreenPrefab();
    /// <summary>The screen after a level of a SolvoNor world.</summary>
    public LevelFinishedScreenPrefab solvoNorLevelFinishedScreen => _solvoNorLevelFinishedScreen;

    [System.Serializable] public class LevelFinishedScreenPrefab : TagPrefab<LevelFinishedScreenRC> {}

    /// <summary>
    /// Builds the sequence by chaining Concat calls, so entries come after the base ones in array
    /// order. Each id joins the class name, a product tag and the 1-based index, so the third coin
    /// pack gets the id Assets.Code.GameType.DataForGameTypeFKR.buyCoin3. Reordering the packs in
    /// the arrays changes which pack gets which id.
    /// </summary>
    public override IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) {
      var iaps = base.allIAPs(store);

      // An index loop is used because the index forms part of the id.
      for (var i = 0; i < currencyModule.coinsModule.iaps.Length; i++) {
        var iap = currencyModule.coinsModule.iaps[i];
        iaps = iaps.Concat(
          new UnvalidatedIAP($"{"Assets.Code.GameType.DataForGameTypeFKR"}.{"buyCoin"}{i + 1}", iap)
        );
      }
      // Maps the optional premium currency module to its iaps array and loops over it, so nothing
      // is added here when that module is not set.
      foreach (var pcs in currencyModule.premiumCurrencyModuleOpt.value.map(_ => _.iaps))
      for (var i = 0; i < pcs.Length; i++) {
        var iap = pcs[i];
        iaps = iaps.Concat(
          new UnvalidatedIAP(
            $"{"Assets.Code.GameType.DataForGameTypeFKR"}.{"buyPremiumCurrency"}{i + 1}", iap
          )
        );
      }

      return iaps;
    }

    public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
      // The exp boost purchase and the shop dialog's exp boost binding must both be set or both be
      // unset. Either one set on its own is reported.
      if (gameIAPs.expBoostIapOpt.isSome != currencyModule.shopDialog.prefab.buyExpBoostBindingOpt.isSome)
        yield return new ErrorMsg(
          $"{nameof(gameIAPs.expBoostIapOpt)} option value does not match," +
          $" but {nameof(currencyModule.shopDialog.prefab.buyExpBoostBindingOpt)} option value"
        );

      // These checks run only when a level-up module is set. For every world, the exp gain arrays
      // need at least one entry per level, so a world with 20 levels needs levelExpGain to hold at
      // least 20 values, and the same rule applies to its extra levels.
      foreach (var levelUpModule in _levelUpModule.value) {
        foreach (var world in worlds) {
          if (world.numberOfLevels > levelUpModule.experienceModule.levelExpGain.a.Length)
            yield return new ErrorMsg(
              $"Not enough level exp gain for {world.name}"
            );

          if (world.extraLevels.Count > levelUpModule.experienceModule.extraLevelExpGain.a.Length)
            yield return new ErrorMsg(
              $"Not enough extra level exp gain for {world.name}"
            );
        }
      }

      WeaponUpgradeData weaponData;
      // Weapon data is only usable with a SolvoNorLevelUpModule. If none is set, that is reported
      // as an error.
      if (_weaponData.value.valueOut(out weaponData)) {
        SolvoNorLevelUpModule solvoNor;
        if (
          _levelUpModule.value.flatMap(_ => F.opt(_ as SolvoNorLevelUpModule))
            .valueOut(out solvoNor)
        ) {
          // Keeps at least two weapons that are not given out as rewards. With 6 weapons, up to 4
          // rewards pass, while 5 rewards fail because 5 > 6 - 2.
          if (solvoNor.weaponRewards.Length > weaponData.weapons.Length - 2)
            yield return new ErrorMsg(
              "Too many weapons as rewards, should be at least 2 that could be unlocked by default."
            );
        }
        else {
          yield return new ErrorMsg(
            $"{nameof(_weaponData)} is set, but {nameof(SolvoNorLevelUpModule)} is not."
          );
        }
      }
    }
  }
}
