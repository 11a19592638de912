/*
 * Unity asset that holds the prefab references, coin and optional premium currency modules and
 * per-level currency data used by the game's currency screens, exposing each one through a
 * read-only property. It also merges the IAP lists of both currency modules into one list. Its
 * editor validation checks that each shop dialog binding has as many buy buttons as its currency
 * has IAPs, and that the optional premium parts are set up consistently. A small serializable
 * holder for a background music clip and its volume sits alongside it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Currency;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Daily;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.Shop;
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  [CreateAssetMenu(menuName = "Game/Currency module")]
  [AdvancedInspector.AdvancedInspector(true)]
  public class CurrencyModule : ScriptableObject, OnObjectValidate {
    [SerializeField] LotteryScreenPrefab _lotteryScreen;
    [SerializeField] BuyBoxButtonPrefab _lotteryButton;
    [SerializeField] BuyBoxScreenPrefab _buyBoxScreen;
    [SerializeField] DailyRewardsPrefab _dailyRewards;
    [SerializeField] ShopScreenPrefab _shopScreen;
    [SerializeField] ShopDialogBindingPrefab _shopDialog;

    [SerializeField] VirtualCoinsModule _coinsModule;
    [SerializeField] VirtualPremiumCurrencyModuleOpt _premiumCurrencyModuleOpt;

    [SerializeField, NotNull] LevelCoinsData _levelCoinsData;
    [SerializeField, NotNull] LevelPremiumCurrencyDataOpt _levelPremiumCurrencyDataOpt;

    /// <summary>
    /// Coin IAPs come first, then premium IAPs when the premium module is present; otherwise only
    /// coin IAPs. With 3 coin IAPs and 2 premium IAPs the list has 5 entries, with coins at indices
    /// 0–2. A new list is built on every access.
    /// </summary>
    public ImmutableList<VirtualCurrencyIAP> allCurrencyIaps => 
      _coinsModule.iaps.upcast<VirtualCoinsIAP, VirtualCurrencyIAP>().Concat(
        _premiumCurrencyModuleOpt.value.fold(Enumerable.Empty<VirtualCurrencyIAP>, 
          (VirtualPremiumCurrencyModule module) => module.iaps.upcast<VirtualPremiumCurrencyIAP, VirtualCurrencyIAP>()
      )).ToImmutableList();

    /// <summary>
    /// Errors are produced lazily, so only the part of the sequence that is enumerated gets
    /// checked. The coin check runs first, then the premium checks.
    /// </summary>
    public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent) {
      foreach (var error in CurrencyErrors(_coinsModule.iaps.Length, _shopDialog.prefab.buyCoinsDialogBinding.buyCurrencyButtonsCount, "BuyCoinsDialogBinding")) {
        yield return error;
      }
      // If there is no premium module this is 0, so a gem binding that has any buy buttons is
      // reported as a count mismatch, e.g. 0 vs 4.
      var premiumIapCount = _premiumCurrencyModuleOpt.value.fold(0, (VirtualPremiumCurrencyModule a) => a.iaps.Length);
      
      foreach (var gemBinding in _shopDialog.prefab.gemsDialogBindingOpt.value) {
        foreach (var error in CurrencyErrors(premiumIapCount, gemBinding.buyCurrencyButtonsCount, "BuyCurrencyDialogBinding")) {
          yield return error;
        }
      }
      // The gems dialog binding and the premium currency module must either both be set or both be
      // empty.
      if (_shopDialog.prefab.gemsDialogBindingOpt.isSome != _premiumCurrencyModuleOpt.isSome) {
        yield return new ErrorMsg(
          "gemsDialogBindingOpt" + " option value : " + _shopDialog.prefab.gemsDialogBindingOpt.value +
          "does not match _premiumCurrencyModuleOpt" + " option value : " + _premiumCurrencyModuleOpt.value
        );
      }
      // Per-level premium data needs the premium module, but the module may exist without
      // per-level data.
      if (_levelPremiumCurrencyDataOpt.isSome && _premiumCurrencyModuleOpt.isNone) {
        yield return new ErrorMsg(
          "_levelPremiumCurrencyDataOpt" + " : " + _levelPremiumCurrencyDataOpt.value + "," +
          " but _premiumCurrencyModuleOpt" + " : " + _premiumCurrencyModuleOpt.value
        );
      }
    }

    /// <summary>
    /// Returns nothing when the counts are equal, otherwise one error. For example, 3 IAPs and 4
    /// buttons in a binding produce a single message quoting both numbers and the binding name.
    /// </summary>
    internal static IEnumerable<ErrorMsg> CurrencyErrors(int iapCount, int buttonsCount, string bindingName) {
      if (iapCount == buttonsCount) yield break;
      yield return new ErrorMsg(
        $"Currency count: ({iapCount}) should be == to button count in the {bindingName}: ({buttonsCount})!");
    }

    #region Prefabs
    [Serializable]
    public class LotteryScreenPrefab : TagPrefab<LotteryScreen> {}

    [Serializable]
    public class GameCurrencyViewPrefab : TagPrefab<GameCurrencyView> {}

    [Serializable]
    public class BuyBoxButtonPrefab : TagPrefab<BuyBoxButton> {}

    [Serializable]
    public class BuyBoxScreenPrefab : TagPrefab<BuyBoxScreen> {}

    [Serializable]
    public class DailyRewardsPrefab : TagPrefab<DailyRewards> { }

    [Serializable]
    public class ShopScreenPrefab : TagPrefab<ShopScreen> {}
    
    [Serializable]
    public class ShopDialogBindingPrefab : TagPrefab<ShopDialogBinding> {}
    #endregion

    public LotteryScreenPrefab lotteryScreen => _lotteryScreen;
    public BuyBoxButtonPrefab lotteryButton => _lotteryButton;
    public BuyBoxScreenPrefab buyBoxScreen => _buyBoxScreen;
    public DailyRewardsPrefab dailyRewards => _dailyRewards;
    public ShopScreenPrefab shopScreen => _shopScreen;
    public ShopDialogBindingPrefab shopDialog => _shopDialog;
    public VirtualCoinsModule coinsModule => _coinsModule;
    public VirtualPremiumCurrencyModuleOpt premiumCurrencyModuleOpt => _premiumCurrencyModuleOpt;
    public LevelCoinsData levelCoinsData => _levelCoinsData;
    public LevelPremiumCurrencyDataOpt levelPremiumCurrencyDataOpt => _levelPremiumCurrencyDataOpt;
  }

  /// <summary>
  /// Serializable pair of a required audio clip and its playback volume.
  /// </summary>
  [Serializable]
  public class DefaultBackgroundMusic {
    [SerializeField, NotNull] AudioClip _clip;
    /// <summary>
    /// Volume defaults to 1 when the inspector does not change it.
    /// </summary>
    [SerializeField] float _volume = 1f;

    public AudioClip clip => _clip;
    public float volume => _volume;
  }
}
