using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.PlayUI;
using Assets.Code.SolvoNor;
using Assets.Code.Utils;
using Assets.Code.Weapons;
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using ButtonState = Assets.Code.Screens.PlayUI.PlayUI.ButtonState;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens {
  /// <summary>
  /// The screen where a level is played: it loads the scene of the world's levels, spawns the
  /// chosen car at the level's start with the car's look on its body, and drives it by the play
  /// UI. An extra level has a scene of its own and is run by the SolvoNor play UI's hero instead
  /// of the car. The level ends once: won at the finish, or lost when the car's health runs out (or
  /// the hero dies) and no revive is watched.
  /// </summary>
  public class PlayScreen : ScreenBehaviour {
    [SerializeField, NotNull] StandardPlayUI _playUI;
    [SerializeField, NotNull] PausePanelBinding _pausePanel;
    [SerializeField, NotNull] RevivePopupBinding _revivePopup;
    [SerializeField, NotNull] BaseCarWithWheels _carPrefab;
    [SerializeField, NotNull] UnityOptionGraphicStyle _graphicStyle = new UnityOptionGraphicStyle();
    /// <summary>0 gives the car no health, so it never dies.</summary>
    [SerializeField] uint _carHealth = 3;

    static Option<Init.LevelInit> _instance = F.none_;
    /// <summary>The level being played, while there is one.</summary>
    public static Option<Init.LevelInit> instance => _instance;
    public static Option<BaseCar> carInstance => _instance.map(l => l.car);

    public class Init : DefaultScreen, GameUsableScreen {
      readonly PlayScreen backing;
      readonly WorldModel world;
      readonly Either<ExtraLevelId, LevelId> levelId;
      readonly RuntimeSceneRef levelScene;
      readonly CarsSkinModel carModel;
      readonly DialogFactory dialogFactory;
      readonly Option<WeaponUpgradeData.Init> weaponData;
      readonly RevivePopupBinding.Init revivePopup;
      readonly Subject<Unit> _home = new Subject<Unit>(), _restart = new Subject<Unit>();
      readonly Subject<LevelCompletedRcData> _levelFinished = new Subject<LevelCompletedRcData>();
      readonly Subject<Unit> _gemCollected = new Subject<Unit>();
      Option<LevelInit> levelInit = F.none_;
      Option<Scene> scene = F.none_;

      /// <summary>The player confirmed leaving the level for home.</summary>
      public IObservable<Unit> home => _home;
      public IObservable<Unit> restart => _restart;
      /// <summary>How the level ended: won at the finish or lost, its seconds from the start and the metres driven.</summary>
      public IObservable<LevelCompletedRcData> levelFinished => _levelFinished;
      /// <summary>A gem of the level collected; a gem is collected only once.</summary>
      public IObservable<Unit> gemCollected => _gemCollected;
      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
      public override bool useBackground => false;
      public override bool backButtonEnabled => false;

      public Init(
        PlayScreen backing, WorldModel world, Either<ExtraLevelId, LevelId> levelId, CarsSkinModel carModel, RewardedAds ads,
        DialogFactory dialogFactory, Option<WeaponUpgradeData.Init> weaponData
      ) : base(ScreensEnum.Play, backing.gameObject) {
        this.backing = backing;
        this.world = world;
        this.levelId = levelId;
        this.carModel = carModel;
        this.dialogFactory = dialogFactory;
        this.weaponData = weaponData;
        levelScene = levelId.fold(extra => extra.levelScene, _ => world.binding.levelScene);
        associatedScene = new ScreenAssociatedScene(levelScene).some<IScreenAssociatedScene>();
        revivePopup = new RevivePopupBinding.Init(backing._revivePopup, ads);
        revivePopup.setActive(false);
      }

      public override void onEnter() {
        base.onEnter();
        if (scene.isSome) return;
        var sceneName = levelScene.sceneName;
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive).completed += _ => {
          var loaded = SceneManager.GetSceneByName(sceneName);
          scene = loaded.some();
          levelInit = new LevelInit(this, loaded.GetRootGameObjects()[0].GetComponent<Level>()).some();
          _instance = levelInit;
        };
      }

      /// <summary>A level left is not returned to.</summary>
      public override bool recordInHistory(IScreen<ScreensEnum> newScreen) => false;

      public override bool handleBack() =>
        revivePopup.handleBack() || levelInit.fold(true, l => l.playUIInit.handleBack());

      public void Dispose() {
        foreach (var l in levelInit) l.playUIInit.Dispose();
        if (_instance == levelInit) _instance = F.none_;
        foreach (var s in scene) if (s.isLoaded) SceneManager.UnloadSceneAsync(s);
        Object.Destroy(backing.gameObject);
      }

      public override string ToString() => $"{nameof(PlayScreen)}({world}, {levelId}, {carModel})";

      /// <summary>A level loaded and played with its car, its play UI and the car's health.</summary>
      public class LevelInit {
        public readonly Level level;
        public readonly BaseCar car;
        public readonly PlayUI.PlayUI.Init playUIInit;
        public readonly Option<HealthManager> healthOpt;

        public LevelInit(Init screen, Level level) {
          var backing = screen.backing;
          this.level = level;
          var hero = screen.levelId.isLeft && backing._playUI is SolvoNorPlayUI runnerUI
            ? runnerUI.heroCarPrefab.clone(position: level.carSpawnPoint.position, parent: level.transform).some()
            : F.none<SolvoNorHeroCar>();
          foreach (var h in hero) h.init();
          var car = hero.fold<BaseCar>(() => {
            var withWheels = backing._carPrefab.clone(position: level.carSpawnPoint.position, parent: level.transform);
            var look = screen.carModel.binding.sprites.clone(parent: withWheels.body.transform);
            withWheels.init(true, new BaseCar.PlayerCarSpecificInitData(look).some());
            return withWheels;
          }, h => h);
          this.car = car;
          healthOpt = (backing._carHealth > 0).opt(() => new HealthManager(backing._carHealth, () => onDeath(screen)));

          var goEnabled = RxRef.a(ButtonState.Enabled);
          var tiltEnabled = RxRef.a(ButtonState.Enabled);
          var parameters = new StandardPlayUIParameters(
            car, backing._graphicStyle, backing._pausePanel, screen.dialogFactory, RxVal.cached(ButtonState.Enabled),
            goEnabled, tiltEnabled, healthOpt
          );
          playUIInit = hero.isSome
            ? new SolvoNorPlayUI.InitHero((SolvoNorPlayUI) backing._playUI, parameters, hero.get, () => onDeath(screen))
            : backing._playUI is SolvoNorPlayUI solvoNor && screen.weaponData.isSome
            ? new SolvoNorPlayUI.InitCar(
              solvoNor, parameters, screen.weaponData.get, car,
              F.opt(level.GetComponentInChildren<SolvoNorControlsTutorialLevel>(includeInactive: true)),
              goEnabled, tiltEnabled, F.none<SoundInfo>()
            )
            : new StandardPlayUI.Init(backing._playUI, parameters);
          car.input = () => playUIInit.carInput;
          playUIInit.home.subscribe(backing.gameObject, screen._home.push);
          playUIInit.restart.onClick.subscribe(backing.gameObject, screen._restart.push);

          // An extra level's scene holds that one level.
          level.load(screen.levelId.fold(_ => 1u, id => (uint) id.value + 1));
          var roots = level.gameObject.scene.GetRootGameObjects();
          // The level's gems, each collected once, by a car driving through it.
          var gems = roots.SelectMany(go => go.GetComponentsInChildren<GemRewardBinding>(true));
          foreach (var gem in gems) {
            gem.init(screen.levelId, screen.world.id, () => screen._gemCollected.push(F.unit));
            gem.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
              .filter(collider => collider.GetComponentInParent<BaseCar>())
              .subscribe(gem.gameObject.asDisposableTracker(), _ => gem.collect());
          }
          // The level's code events run when a car enters their trigger (a hazard's death).
          foreach (var codeEvent in roots.SelectMany(go => go.GetComponentsInChildren<CodeEvent>(true)))
            codeEvent.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter
              .filter(collider => collider.GetComponentInParent<BaseCar>())
              .subscribe(codeEvent.gameObject.asDisposableTracker(), _ => codeEvent.onEvent());
          var startX = car.transform.position.x;
          playUIInit.raceStarted.onComplete(_ => {
            var startTime = Time.time;
            level.start();
            level.result.onComplete(result => {
              var won = result == Level.Result.Won;
              screen._levelFinished.push(new LevelCompletedRcData(
                new LevelCompletedFkrData(new LevelCompleteData(new LevelCompleteCommonData(
                  won ? WeaGameState.Won : WeaGameState.Dead, Time.time - startTime, Mathf.Max(0, car.transform.position.x - startX)
                ))),
                // The car races alone: it is first at the finish, and a lost level is no first place.
                new FinishData(won ? 1u : 2u)
              ));
            });
          });
        }

        /// <summary>The revive popup offers a revive by a rewarded video; without one the level is lost.</summary>
        void onDeath(Init screen) =>
          screen.revivePopup.showPopup().voidFold(
            level.lose,
            revived => revived.onComplete(watched => {
              if (!watched) level.lose();
              else {
                foreach (var health in healthOpt) health.revive();
                level.carRevived();
              }
            })
          );
      }
    }
  }

  [System.Serializable] public class PlayScreenPrefab : com.beltelor.LORVARELLib.Data.TagPrefab<PlayScreen> {}
}
