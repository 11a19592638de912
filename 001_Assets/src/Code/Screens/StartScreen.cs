/*
 * Drives the start menu screen: the serialized StartScreen component holds the scene references,
 * and its nested Init class, built once with the configuration and services, turns them into
 * buttons, analytics reports and screen events. The constructor instantiates optional prefabs
 * (settings, about, shop, logo, mini games, sign-in and leaderboards), picks the play button, and
 * maps the cross-promotion config future into hidden game buttons. Two reactive flags, one set by
 * setTLPXPromoVisible and one by the animation coroutine, decide whether the cross-promotion
 * button, banner and game places are shown. Each onEnter starts the coroutine that fades the
 * banner in and reveals the games once their logos load, and disable stops it and hides them
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using DG.Tweening;
using Ease = DG.Tweening.Ease;
using UnityEngine;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Data;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Tween;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using Assets.Code.Ads.GreedyGame;
using AdvancedInspector;
using Assets.Code.Init;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.MoreGames;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using Code;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.u3d_gps_bridge;
using JetBrains.Annotations;
using System.Collections.Immutable;
using UnityEngine.Serialization;

namespace Assets.Code.Screens {
    /// <summary>
    /// Scene-side half of the start screen, holding only serialized references; all behaviour lives
    /// in the nested Init, which reads these private fields through its backing reference.
    /// </summary>
    public class StartScreen : ScreenBehaviour {
        [SerializeField, NotNull, FormerlySerializedAs("start")] private UIClickForwarder _start;
        [SerializeField, NotNull, FormerlySerializedAs("startImage")] private Image _startImage;

        [SerializeField, NotNull, Help(HelpType.Info, "This transforms position will be set to position set in LogoUIBinding")] 
        private RectTransform _startButtonOffsetTransform;
        /// <summary>
        /// Button that opens the cross-promotion screen with no particular game selected; it is
        /// shown only when the mapped xpromo flag is true.
        /// </summary>
        [SerializeField, NotNull] private UIClickForwarder tlpXPromo;
        [SerializeField, NotNull] private RectTransform promoGamePlacesParent;
        [SerializeField, NotNull, Help(HelpType.Info, "Where the mini games button will be instantiated if mini games are available.")]
        private RectTransform _miniGamesInstantiateTransform;
        [SerializeField, NotNull, Help(HelpType.Info, "Where the mini games button will be instantiated if mini games are available.")]
        private RectTransform _miniGamesInstantiateTransformLarge;
        /// <summary>
        /// Slots for the cross-promotion game buttons; their count caps how many games are shown,
        /// whatever the number of apps in the config.
        /// </summary>
        [SerializeField, NotNull] private List<Transform> promoGamePlaces;
        [SerializeField, NotNull] private MoreGames.GamePlaceBinding xpromoGamePrefabBinding;
        
        
        /// <summary>
        /// Its alpha in the scene is captured by Init before being zeroed, so the fade-in can
        /// return to the designed opacity.
        /// </summary>
        [SerializeField, NotNull] private Image _xpromoBackgroundBanner;
        [SerializeField, NotNull] private Transform _freeCoinsHolder;
        [SerializeField, NotNull] private Text title;

        StartScreen() {}

        /// <summary>
        /// Opens the link first and then reports the click, so the report is sent even though the
        /// app may lose focus.
        /// </summary>
        public static void openUrl(string url, LORVARELAnalytics analytics) {
            Application.OpenURL(url);
            analytics.report(new AE_LinkClicked(url));
        }

        /// <summary>
        /// Runtime controller for the start screen; the constructor does all wiring, while onEnter,
        /// disable and handleBack respond to the screen lifecycle.
        /// </summary>
        public class Init : DefaultScreen, GameUsableScreen, IScreenWithCoinsView {
            public delegate RectTransform CreateMiniGameButton(RectTransform smallButtonContainer, RectTransform largeButtonContainer);
            
            /// <summary>
            /// Filled in the constructor only when a logo is instantiated; runAnimations uses it to
            /// slide the logo in.
            /// </summary>
            private readonly Option<LogoUIBinding> logoUIOpt = Option<LogoUIBinding>.None;
            
            private readonly StartScreen backing;
            private readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> tlpXPromoConfig;
            private readonly IObserver<ScreenEvent> eventStream;
            private readonly bool enableCoinsView;
            /// <summary>
            /// Completes with one hidden game button per filled slot once the cross-promotion
            /// config initializes; runXPromoAnimation waits on it, and disable reads it only if it
            /// has completed.
            /// </summary>
            private readonly Future<ImmutableList<MoreGames.GamePlaceBinding.Init>> xPromoGames;
            /// <summary>
            /// Alpha of the banner as laid out in the scene, used as the fade target in
            /// runXPromoAnimation.
            /// </summary>
            private readonly float originalXpromoBackFade;
            /// <summary>
            /// Set from outside through setTLPXPromoVisible; combined with
            /// unlockedFeatures.showExternalLinks before it drives any visibility.
            /// </summary>
            private readonly IRxRef<bool> activeXPromoButton = RxRef.a(false);
            /// <summary>
            /// Set by runXPromoAnimation: false at the start of each run, true once there are games
            /// to show and the button is visible.
            /// </summary>
            private readonly IRxRef<bool> activeXPromoSidebar = RxRef.a(false);

            public Option<IScreenWithCoinsView> asScreenWithCoinsView {
                get { return F.some((IScreenWithCoinsView) this); }
            }

            public Transform freeCoinsHolder {
                get { return backing._freeCoinsHolder; }
            }
            
            private readonly Option<RectTransform> miniGamesButtonContainer;
            private readonly UIClickForwarder start;
            
            com.beltelor.LORVARELLib.Concurrent.Coroutine xPromoAnimCoroutine;
            public readonly Option<GameObject> aboutButtonOpt;
            public readonly Option<GameObject> shopButtonOpt;
            public readonly RectTransform settings;
            /// <summary>
            /// Lets the slide-in animations and the 1500 ms banner delay happen only on the first
            /// onEnter.
            /// </summary>
            private bool firstEnable = true;
            private readonly Option<LeaderboardsAchievementsBinding.Init> leaderboardsAchievementsBindingOpt;

            public Init(
                StartScreen backing, IDelayedInitSubsystem<TLPXPromoStatefulConfig> tlpXPromoConfig,
                Option<LogoUIBinding> logoUiPrefab, Assets.Code.GameType.DataForGameType.PlayIconEither playButton, 
                IObserver<ScreenEvent> eventStream, Option<GreedyGamePromotion.Init> ggPromotion,
                Option<CreateMiniGameButton> createMiniGamesButtonFn, UnlockedFeatures unlockedFeatures,
                IGpsBinding gpsBinding, Option<LeaderboardsAchievements> leaderboardsAchievementsOpt,
                LORVARELAnalytics analytics, GamePrefs gamePrefs, IRxVal<bool> adsDisabled, RewardedAds ads,
                GameObject settingsPrefab, UnityOptionGameObject aboutButtonPrefabOpt,
                Option<GameObject> shopButtonPrefabOpt, bool enableCoinsView
            ) : base(ScreensEnum.Start) {
                this.backing = backing;
                this.tlpXPromoConfig = tlpXPromoConfig;
                this.eventStream = eventStream;
                this.enableCoinsView = enableCoinsView;
                // Reports the play press on the built-in button; navigation itself is left to
                // whoever subscribes to startClick.
                backing._start.onClick.subscribe(
                    backing.gameObject, _ => {
                        analytics.report(new AE_MainMenu(AE_MainMenu.Button.Play));
                    }
                );

                var settingsGO = UnityEngine.Object.Instantiate(settingsPrefab, backing.gameObject.transform, false);
                settings = (RectTransform) settingsGO.transform;
                
                aboutButtonOpt = aboutButtonPrefabOpt.value.map(button => UnityEngine.Object.Instantiate(button, backing.gameObject.transform, false));
                shopButtonOpt = shopButtonPrefabOpt.map(button => UnityEngine.Object.Instantiate(button, backing.gameObject.transform, false));
                // Read before anything changes the colour, because runXPromoAnimation sets the
                // alpha to 0 on every run.
                originalXpromoBackFade = backing._xpromoBackgroundBanner.color.a;

                // The xpromo button counts as active only when it was requested and external links
                // are unlocked; e.g. visible=true with showExternalLinks=false keeps everything
                // hidden.
                var activeXPromoButtonMapped = activeXPromoButton.map(
                    active => active && unlockedFeatures.showExternalLinks
                );
                activeXPromoButtonMapped.subscribe(backing.gameObject, enabled => {
                    // Even with the mapped flag true, the button stays hidden while any of the
                    // three Parts flags is set.
                    backing.tlpXPromo.gameObject.SetActive(enabled && !Parts.beltarix && !Parts.beltarix_with_mopub_mediation && !Parts.ralletec);
                });
                // Banner and game slots need both flags: the button must be allowed and the
                // coroutine must have found games to show.
                activeXPromoButtonMapped.zip(activeXPromoSidebar, F.and2)
                    .subscribe(backing.gameObject, isEnabled => {
                        backing._xpromoBackgroundBanner.gameObject.SetActive(isEnabled);
                        backing.promoGamePlacesParent.gameObject.SetActive(isEnabled);
                    });
                
                xPromoGames = tlpXPromoConfig.future.map(tlpXPromoCfg => {
                    var tlpXPromo = tlpXPromoCfg.shared;
                    var builder = ImmutableList.CreateBuilder<GamePlaceBinding.Init>();
                    // We only want to show the not installed games for now.
                    var buttonSettings = tlpXPromoCfg.apps.Where(a => !a.isInstalled).ToImmutableArray();
                    // One shared value is passed to every game button built in this run.
                    var xPromoGameAnimation = RxVal.cached(false);
                    // Stops at the smaller of slot count and app count; e.g. 3 slots and 5 apps
                    // give 3 buttons, 4 slots and 2 apps give 2.
                    for (var i = 0; i < backing.promoGamePlaces.Count && i < buttonSettings.Length; i++) {
                        var buttonSetting = buttonSettings[i];
                        var place = backing.promoGamePlaces[i];
                        var binding = backing.xpromoGamePrefabBinding.clone(parent: place);
                        // Each tracking URL is requested once per button, and the response is
                        // ignored.
                        foreach (var trackingUrl in buttonSetting.gridButtonSettings.trackingIconView) {
                            new WWW(trackingUrl).forSideEffects();
                        }
                        // Clicking a game button pushes an event carrying that app's settings and
                        // its texture future, unlike the plain xpromo button, which pushes none.
                        var gamePlace = TLPMoreGamesScreen.InitBase.prepareButtonForStartScreen(tlpXPromo, buttonSetting, binding, xPromoGameAnimation,
                            textureFtr =>
                                eventStream.push(new ScreenEventMoreGamesClicked(this, new ScreenEventMoreGamesClicked.XPromoGameData(buttonSetting, textureFtr)))
                        );
                        // Buttons start hidden; runXPromoAnimation shows each one only after its
                        // logo texture completes.
                        gamePlace.gameObject.SetActive(false);
                        builder.Add(gamePlace);
                    }

                    return builder.ToImmutable();
                });

                // With a sprite the built-in button is reused with the new image; with a prefab
                // the built-in button is hidden and a clone under this screen becomes the play
                // button that startClick exposes.
                start = playButton.value.fold(
                    sprite => {
                        backing._startImage.sprite = sprite;
                        return backing._start;
                    },
                    prefab => {
                        backing._start.gameObject.SetActive(false);
                        return prefab.clone(parent: backing.transform);
                    }
                );

                // Iterating the resulting Option instantiates at most one logo, and the play
                // button offset comes from that logo prefab.
                var unwrappedLogoUi = ggPromotion.map(promotion => promotion.logo) | logoUiPrefab;
                foreach (var logoPrefab in unwrappedLogoUi) {
                    var logoGo = UnityEngine.GameObject.Instantiate(logoPrefab);
                    logoGo.transform.SetParent(backing.transform, false);
                    backing._startButtonOffsetTransform.transform.localPosition = logoPrefab.playButtonOffset;
                    logoUIOpt = logoGo.some();
                }
                
                backing.tlpXPromo.onClick.subscribe(backing.gameObject, _ => {
                    eventStream.push(new ScreenEventMoreGamesClicked(this, F.none<ScreenEventMoreGamesClicked.XPromoGameData>()));
                });

                // The factory receives both the small and large containers and returns the
                // transform that runAnimations later slides in.
                miniGamesButtonContainer = createMiniGamesButtonFn.map(create => {
                    return create(backing._miniGamesInstantiateTransform, backing._miniGamesInstantiateTransformLarge);
                });


                // The sign-in button exists only when leaderboards are configured; its shake
                // animation is looped forever and handed to the binding together with the
                // signed-in state.
                foreach (var button in leaderboardsAchievementsOpt.map(leaderboardsAchievements => new GpsSignInButtonBinding.Init(
                    UnityEngine.Object.Instantiate(leaderboardsAchievements.signInButtonBinding, backing.transform),
                    gpsBinding.signedIn,
                    t => UiAnimationsFkr.createShakeAnimation(t, 1f, TweenManager.Loop.forever(), 5)
                ))) {

                    // Counter stored in player prefs under this key, defaulting to 0.
                    var timesTried = PrefVal.player.uinteger("google_play_services_times_tried_sign_in", 0);
                    // Once the stored count equals 1, a popup-shown event is reported, then the
                    // result of the next sign-in attempt is reported too.
                    timesTried.filter(value => value == 1).toFuture().map(_ => F.unit).onComplete(
                        _ => {
                            analytics.report(new AE_FirsGooglePlayServices(gamePrefs, AE_FirsGooglePlayServices.Action.PopupShown));
                            var gpsProcessFuture = gpsBinding.onSignIn.toFuture();
                            gpsProcessFuture.onComplete(
                                result => {
                                    analytics.report(new AE_FirsGooglePlayServices(gamePrefs, AE_FirsGooglePlayServices.toAction(result)));
                                }
                            );
                        }
                    );

                    // When already signed in, the leaderboards open immediately; otherwise sign-in
                    // starts and they open the first time signedIn becomes true.
                    button.onClick.subscribe(
                        backing.gameObject,
                        _ => {
                            analytics.report(new AE_MainMenu(AE_MainMenu.Button.GPGS));
                            System.Action showLeaderboards = () => {
                                // Read when the click happens, by which time the constructor has
                                // assigned this field further down.
                                foreach (var leaderboardsBinding in leaderboardsAchievementsBindingOpt) {
                                    leaderboardsBinding.setActive(true);
                                }
                            };
                            
                            if (gpsBinding.signedIn.value) {
                                showLeaderboards();
                            } else {
                                gpsBinding.signIn();
                                gpsBinding.signedIn.filter(F.i).toFuture().onComplete(__ => {
                                    showLeaderboards();
                                });
                            }
                        }
                    );
                }
                
                // Cloned under this screen; handleBack and the sign-in button toggle it through
                // setActive.
                leaderboardsAchievementsBindingOpt = leaderboardsAchievementsOpt.map(leaderboardsAchievements => {
                    return new LeaderboardsAchievementsBinding.Init(
                        leaderboardsAchievements.binding.clone(parent: backing.gameObject.transform),
                        leaderboardsAchievements.leaderboards, gpsBinding, analytics
                    );
                });
            }

            public void Dispose() {}

            /// <summary>
            /// Back first closes an open leaderboards panel; otherwise a StartScreenBack event is
            /// pushed. It returns true in both cases, so the back press is always consumed here.
            /// </summary>
            bool IScreen.handleBack() {
                foreach (var leaderboardsBinding in leaderboardsAchievementsBindingOpt) {
                    if (leaderboardsBinding.isActive.value) {
                        leaderboardsBinding.setActive(false);
                        return true;
                    }
                }

                eventStream.push(StartScreenBack.instance);
                return true;
            }

            /// <summary>
            /// Init of the cross-promotion config is retried on every entry, and the title is
            /// hidden until the coroutine reveals it.
            /// </summary>
            public override void onEnter() {
                base.onEnter();
                tlpXPromoConfig.tryInit();

                backing.title.gameObject.SetActive(false);

                if (firstEnable) runAnimations();
                // The first entry waits 1500 ms before the banner fades in so the slide-in
                // animations can play; later entries use no delay.
                xPromoAnimCoroutine = new UnityCoroutine(backing, runXPromoAnimation(firstEnable ? 1500.millis() : Duration.zero));
                firstEnable = false;
            }

            /// <summary>
            /// Stopping the coroutine before hiding the buttons keeps a running reveal from
            /// switching them back on mid-way.
            /// </summary>
            public override void disable() {
                xPromoAnimCoroutine.stop();
                foreach (var xPromoGameList in xPromoGames.value) {
                    xPromoGameList.ForEach(gamePlace => gamePlace.gameObject.SetActive(false));
                }
                base.disable();
            }

            public override bool backButtonEnabled { get { return false; } }

            public override GameObject gameObject { get { return backing.gameObject; } }
            public IObservable<Unit> startClick { get { return start.onClick; } }

            /// <summary>
            /// Only sets the request flag; what is actually shown also depends on unlocked
            /// features, the Parts flags and the coroutine's sidebar flag.
            /// </summary>
            public void setTLPXPromoVisible(bool visible) { activeXPromoButton.value = visible; }

            /// <summary>
            /// Logo starts after 0.2 s, play image and mini games button after 0.5 s, each dropping
            /// in from 1000 units below.
            /// </summary>
            private void runAnimations() {
                foreach (var logo in logoUIOpt) {
                    runAnimation(logo.transform, 0.2f);
                }
                runAnimation(backing._startImage.transform, 0.5f);
                foreach (var miniGamesButton in miniGamesButtonContainer) {
                    runAnimation(miniGamesButton, 0.5f);
                }
            }

            /// <summary>
            /// Flow: wait for the game buttons, give up if the xpromo button is hidden or there are
            /// no logos, else show the banner at alpha 0, wait for the first logo, wait out the
            /// rest of the delay, fade in, then reveal each game and the title.
            /// </summary>
            IEnumerator runXPromoAnimation(Duration delay) {
                activeXPromoSidebar.value = false;
                var calledAt = Time.time;
                yield return xPromoGames.coroutineWait();
                var xPromoGameList = xPromoGames.value.get;
                var gameLogoList = 
                    xPromoGameList.Select(gamePlace => gamePlace.gameLogo)
                                  .ToImmutableList();

                // We do not want to block the animations if there are no xPromo games to show or if the button
                // is not showed at all.
                if (!backing.tlpXPromo.gameObject.activeSelf || !gameLogoList.nonEmpty()) yield break;
                
                backing._xpromoBackgroundBanner.color = backing._xpromoBackgroundBanner.color.withAlpha(0);
                activeXPromoSidebar.value = true;
                // Completes as soon as any one logo texture is ready, so a single slow image does
                // not hold back the banner.
                var atLeastOneTextureLoaded = Future.firstOf(gameLogoList.Select(gameLogo => gameLogo.textureFtr));
                yield return atLeastOneTextureLoaded.coroutineWait();

                var timePassed = (Time.time - calledAt).seconds();
                // The delay counts from the coroutine start, not from texture load; e.g. 1500 ms
                // with 0.4 s spent loading waits 1.1 s more, and 2 s spent loading waits 0.
                var animationDelay = (delay - timePassed).max(Duration.zero);
                yield return new WaitForSeconds(animationDelay.seconds);
                
                var animation = backing._xpromoBackgroundBanner.DOFade(originalXpromoBackFade, 0.5f).Play();
                yield return animation.WaitForCompletion();
                
                // Each game shows on its own schedule; a texture that has already loaded shows its
                // game straight away.
                foreach (var xPromoGame in xPromoGameList) {
                    xPromoGame.gameLogo.textureFtr.onComplete(_ => {
                        // A texture that loads after the screen was left shows nothing there.
                        if (!backing.gameObject.activeSelf) return;
                        xPromoGame.gameObject.SetActive(true);
                        scaleAnimationSequence(xPromoGame.transform).Play();
                    });
                }
                
                backing.title.gameObject.SetActive(true);
                scaleAnimationSequence(backing.title.transform).Play();
            }

            /// <summary>
            /// Pops a transform in over 0.6 s: from height 0 at width 0.8 it stretches to 1.1 high,
            /// widens to 1.1, then settles at 1 by 1.
            /// </summary>
            static Sequence scaleAnimationSequence(Transform transformToAnimate) {
                transformToAnimate.localScale = new Vector3(0.8f, 0, 1);

                var firstAnimation = transformToAnimate.DOScale(new Vector3(0.8f, 1.1f, 1), 0.15f);
                var secondAnimation = transformToAnimate.DOScale(new Vector3(1.1f, 1.1f, 1), 0.3f);
                var thirdAnimation = transformToAnimate.DOScale(new Vector3(1f, 1f, 1), 0.15f);

                return DOTween.Sequence().Append(firstAnimation).Append(secondAnimation).Append(thirdAnimation);
            }

            /// <summary>
            /// From() makes the current position the end point, so the transform starts 1000 units
            /// lower and bounces up to it over one second.
            /// </summary>
            static void runAnimation(Transform t, float delay) => t.DOLocalMoveY(-1000, 1).From().SetEase(Ease.OutBounce).SetDelay(delay);
            /// <summary>
            /// All three currency views follow the same enableCoinsView flag passed to the
            /// constructor.
            /// </summary>
            public IRxVal<bool> coinsViewEnabled => RxVal.cached(enableCoinsView);
            public IRxVal<bool> expViewEnabled => RxVal.cached(enableCoinsView);
            public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(enableCoinsView);
        }
    }
}
