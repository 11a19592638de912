using Assets.Code.Configuration;
using System;
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Assets.Code.UI;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using FreeCoinsPopupPrefab = Assets.Code.Screens.LevelFinish.FreeCoinsPopupPrefab;

namespace Assets.Code.GameType {
  /// <summary>
  /// Everything that one game mode is made of: its worlds, its purchases, the prefabs of its
  /// screens' parts and which optional features it has. The main scene holds the mode's asset.
  /// </summary>
  public abstract class DataForGameType : ScriptableObject {
    [SerializeField, NotNull, NonEmpty] WorldBinding[] _worlds = new WorldBinding[0];
    [SerializeField, NotNull] GameIAPs _gameIAPs = new GameIAPs();
    [SerializeField, NotNull] GamePrefabs _gamePrefabs;
    [SerializeField, NotNull] DefaultBackgroundMusic _defaultBackgroundMusic = new DefaultBackgroundMusic();
    [SerializeField, NotNull] LogoUIBindingOption _logoUI = new LogoUIBindingOption();
    [SerializeField, NotNull] PlayIconEither _playButton = new PlayIconEither(Either<Sprite, UIClickForwarder>.Left(null));
    [SerializeField, NotNull] StartScreenPrefab _startScreen = new StartScreenPrefab();
    [SerializeField, NotNull] SettingsScreenPrefab _settingsScreen = new SettingsScreenPrefab();
    [SerializeField, NotNull] WorldSelectScreenPrefab _worldSelectScreen = new WorldSelectScreenPrefab();
    [SerializeField, NotNull] AboutScreenPrefab _aboutScreen = new AboutScreenPrefab();
    [SerializeField, NotNull] GameObject _settingsButtonPrefab;
    [SerializeField, NotNull] UnityOptionGameObject _aboutButtonPrefabOpt = new UnityOptionGameObject();
    [SerializeField] bool _rewardedAdsAlwaysEnabled, _weeklyWorldUnlockEnabled, _unlockNextWorldUponFinishingLastLevelOfCurrentWorld;

    /// <summary>The worlds in the order they are shown and unlocked.</summary>
    public WorldBinding[] worlds => _worlds;
    public GameIAPs gameIAPs => _gameIAPs;
    public GamePrefabs gamePrefabs => _gamePrefabs;
    public DefaultBackgroundMusic defaultBackgroundMusic => _defaultBackgroundMusic;
    /// <summary>The game's logo on the start screen; None shows none.</summary>
    public Option<LogoUIBinding> logoUI => _logoUI.value;
    /// <summary>The start screen's play button: a sprite for the built-in button, or a button of its own.</summary>
    public PlayIconEither playButton => _playButton;
    public StartScreenPrefab startScreen => _startScreen;
    public SettingsScreenPrefab settingsScreen => _settingsScreen;
    public WorldSelectScreenPrefab worldSelectScreen => _worldSelectScreen;
    public AboutScreenPrefab aboutScreen => _aboutScreen;
    /// <summary>The start screen's button that opens the settings.</summary>
    public GameObject settingsButtonPrefab => _settingsButtonPrefab;
    public UnityOptionGameObject aboutButtonPrefabOpt => _aboutButtonPrefabOpt;
    /// <summary>Rewarded ads stay on when the player has bought the ads away.</summary>
    public bool rewardedAdsAlwaysEnabled => _rewardedAdsAlwaysEnabled;
    /// <summary>Each week one more world is unlocked for free.</summary>
    public bool weeklyWorldUnlockEnabled => _weeklyWorldUnlockEnabled;
    /// <summary>Finishing a world's last level unlocks the next world, unless the common config says otherwise.</summary>
    public UnlockNextWorldUponFinishingLastLevelOfCurrentWorld unlockNextWorldUponFinishingLastLevelOfCurrentWorld =>
      new UnlockNextWorldUponFinishingLastLevelOfCurrentWorld(_unlockNextWorldUponFinishingLastLevelOfCurrentWorld);

    public abstract Option<MiniGamesData> miniGamesData { get; }
    public abstract Option<CustomizationData> customizationData { get; }
    public abstract UseFirstTimeExperience useFirstTimeExperience { get; }
    public abstract Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup { get; }
    public abstract Option<LevelUpModule> maybeLevelUpModule { get; }
    public abstract Option<WeaponUpgradeData> maybeWeaponUpgrade { get; }

    /// <summary>The purchases of the mode that the store sells, each with the key it is known by.</summary>
    public virtual IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) => _gameIAPs.all(store.storeKind);

    [Serializable]
    public class PlayIconEither : UnityEither<Sprite, UIClickForwarder> {
      public PlayIconEither() {}
      public PlayIconEither(Either<Sprite, UIClickForwarder> either) : base(either) {}
    }

    [Serializable] public class StartScreenPrefab : TagPrefab<StartScreen> {}
    [Serializable] public class WorldSelectScreenPrefab : TagPrefab<WorldSelectScreen> {}

    [Serializable]
    public class LogoUIBindingOption : UnityOption<LogoUIBinding> {}
  }
}
