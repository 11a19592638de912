using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.GameType;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.u3d_gps_bridge;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The main scene's root: the game mode's data and the scene's objects that the start hands to
  /// the game (the UI canvas and its panels, the screens, the menu's background, cameras and
  /// audio sources). Its game data is that of this build's flavor, FKRs.
  /// </summary>
  public class Main : MonoBehaviour, IMB_Awake {
    [SerializeField, NotNull] DataForGameTypeFKR _gameData;
    [SerializeField, NotNull] ScreensBinding _screens;
    [SerializeField, NotNull] RateUs _rateUs;
    [SerializeField, NotNull] MascotPrefab _rateUsMascot;
    [SerializeField, NotNull] LoadingCoverBinding _loadingCoverBinding;
    [SerializeField, NotNull] Canvas _canvas;
    [SerializeField, NotNull] Camera _canvasCamera;
    [SerializeField, NotNull] Canvas _canvasForeground;
    [SerializeField, NotNull] RectTransform _additionalButtonsPanel;
    [SerializeField, NotNull] OfferwallButtonPositions _offerwallButtonPositions;
    [SerializeField, NotNull] LeaderboardsAchievementsSO _leaderboardsAchievementsSO;
    [SerializeField, NotNull] Camera _mainCamera;
    [SerializeField, NotNull] SpriteRenderer _background;
    [SerializeField, NotNull] Ferr2DT_PathTerrain _menuTerrain;
    [SerializeField, NotNull] Transform _gyroBackgroundParent;
    [SerializeField, NotNull] AudioSource _backgroundAudio;
    [SerializeField, NotNull] AudioSource _audioBinding;
    [SerializeField, NotNull] CarMaterialFactory _carMaterialFactory;
    [SerializeField, NotNull] CarAudioDataSO _defaultCarDriveAudio;
    [SerializeField, NotNull] GameObject _splashGo, _smokeGo;

    public DataForGameType gameData => _gameData;
    public ScreensBinding screens => _screens;
    public RateUs rateUs => _rateUs;
    public MascotPrefab rateUsMascot => _rateUsMascot;
    /// <summary>Covers the screens while a scene loads.</summary>
    public LoadingCoverBinding loadingCoverBinding => _loadingCoverBinding;
    public Canvas canvas => _canvas;
    /// <summary>The camera that the canvas is drawn with.</summary>
    public Camera canvasCamera => _canvasCamera;
    /// <summary>The part of the canvas above the screens, where dialogs open.</summary>
    public Canvas canvasForeground => _canvasForeground;
    /// <summary>Where the buttons that several screens share (coins, shop, lottery) are put.</summary>
    public RectTransform additionalButtonsPanel => _additionalButtonsPanel;
    public OfferwallButtonPositions offerwallButtonPositions => _offerwallButtonPositions;
    public LeaderboardsAchievementsSO leaderboardsAchievementsSO => _leaderboardsAchievementsSO;
    public Camera mainCamera => _mainCamera;
    public SpriteRenderer background => _background;
    /// <summary>The ground that the menu screens show the cars on.</summary>
    public Ferr2DT_PathTerrain menuTerrain => _menuTerrain;
    /// <summary>The background that moves with the device's tilt.</summary>
    public Transform gyroBackgroundParent => _gyroBackgroundParent;
    public AudioSource backgroundAudio => _backgroundAudio;
    /// <summary>Plays the game's short sounds.</summary>
    public AudioSource audioBinding => _audioBinding;
    public CarMaterialFactory carMaterialFactory => _carMaterialFactory;
    public CarAudioDataSO defaultCarDriveAudio => _defaultCarDriveAudio;
    /// <summary>The effects of a car in water: the splash and the smoke.</summary>
    public GameObject splashGo => _splashGo;
    public GameObject smokeGo => _smokeGo;

    /// <summary>The rate-us popup is inactive in the main scene until it is shown.</summary>
    public void Awake() => _rateUs.gameObject.SetActive(false);
  }
}
