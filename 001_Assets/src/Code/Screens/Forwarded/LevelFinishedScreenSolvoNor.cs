/*
 * Runs the SolvoNor end-of-level screen on top of the RC finish screen. prepareForShowing records
 * the coins, gems and experience earned and winds the gem display back. The coinTimer override
 * then tweens coins, experience and gems up together and credits the experience. The free-coins
 * step becomes a popup offering a rewarded ad that credits the coins and experience a second time.
 * A try-upgrade popup, weapon-upgrade outlines and extra buttons all lead to the upgrade screen
 * through the event stream, and one shared flag hides all three currency views until coinTimer
 * starts.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Extensions;
using GenerationAttributes;
using Object = UnityEngine.Object;
using PopupResult = Assets.Code.Screens.LevelFinish.FreeCoinsPopup.PopupResult;

namespace Code.Screens.Forwarded {
    /// <summary>
    /// Unity component holding the scene references; the Init built by createScreen does the
    /// screen's work.
    /// </summary>
    public class LevelFinishedScreenSolvoNor : LevelFinishedScreenRC {
        [SerializeField, NotNull] private Text experienceText;
        [SerializeField, NotNull] private Text gemsText;
        [SerializeField, NotNull] private ToggleBinding xpBoostIsBoughtToggle;
        [SerializeField, NotNull] private GameObject gemsView;
        [SerializeField, NotNull] private GameObject tryUpgradePopupContainer;
        [SerializeField, NotNull] private GameObject weaponUpgradeOutlineOnWin;
        [SerializeField, NotNull] private GameObject weaponUpgradeOutlineOnLost;
        [SerializeField, NotNull] private GameObject tryUpgradePopupTint;
        /// <summary>
        /// Cloned once per Init under this object's transform; the clone backs showFreeCoinsPopup.
        /// </summary>
        [SerializeField, NotNull] private DoubleCoinsAndExperiencePopupPrefab doubleCoinsAndXpPopupPrefab;

        /// <summary>
        /// Close and cancel only hide the try-upgrade popup, while accept and both go-to buttons
        /// open the upgrade screen.
        /// </summary>
        [SerializeField, NotNull]
        private UIClickForwarder closeTryUpgradePopup,
            cancelTryUpgradePopup,
            acceptTryUpgradePopup,
            goToUpgradeScreenButtonOnWin,
            goToUpgradeScreenButtonOnLost;

        [SerializeField, NotNull] private SoundInfo coinsCollectSound;

        /// <summary>
        /// The config is cast to FKRsGameConfig, so any other config type throws here; the level-up
        /// and premium-currency options must be some, as the constructor requires.
        /// </summary>
        public override LevelFinishedScreenNormal.Init createScreen(com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream,
            WorldModel world, IGameSpecificConfig config, GameConfigCommon commonConfig,
            LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads,
            CarMaterialFactory carMaterialFactory, Option<FreeCoinsPopupPrefab> freeCoins,
            Option<LevelUpModule.Init> levelUpModule, Option<VirtualCoinsModule.Init> coinsModuleOpt,
            Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt, Option<Fn<Future<Unit>>> permissionAskerOpt) =>
                new Init(this, eventStream, world, (FKRsGameConfig) config, commonConfig,
                    analytics, watchAdToGetMoreCoinsSound, ads, carMaterialFactory, levelUpModule, coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt);

        public new class Init : LevelFinishedScreenRC.Init, IScreenWithCoinsView {
            private readonly LevelFinishedScreenSolvoNor backing;
            private readonly SolvoNorLevelUpModule.Init levelUpModule;
            private readonly DoubleCoinsAndExperiencePopup doubleCoinsAndExperiencePopup;
            private readonly VirtualPremiumCurrencyModule.Init gemsModule;
            /// <summary>
            /// Player pref stored under "collected-first-gem"; it makes the weapons-upgrade
            /// redirect happen only once.
            /// </summary>
            private readonly PrefVal<bool> collectedFirstGem;
            /// <summary>
            /// This field and the three after it are set in prepareForShowing and read by the later
            /// animation, ad and popup steps, so prepareForShowing must run first each time the
            /// screen is shown.
            /// </summary>
            private uint gemsCollected;
            private uint expEarned;
            private int startingCoins;
            private bool levelWasRunner;

            private const float TWEEN_DURATION = 1f;

            /// <summary>
            /// Reading this has a side effect: with gems above zero, the first read returns
            /// WeaponsUpgrade and sets the pref, and every later read returns none. With zero gems
            /// it returns none and leaves the pref unset.
            /// </summary>
            protected override Option<ScreensEnum> goToOnNextPress {
                get {
                    var option = (gemsModule.model.value > 0 && !collectedFirstGem.value)
                        .opt(ScreensEnum.WeaponsUpgrade);
                    if (gemsModule.model.value > 0) collectedFirstGem.value = true;
                    return option;
                }
            }

            /// <summary>
            /// Get-only; the constructor assigns the single go-to-upgrade button for each outcome.
            /// </summary>
            protected override ImmutableArray<UIClickForwarder> additionalWinButtons {
                get;
            }

            protected override ImmutableArray<UIClickForwarder> additionalLoseButtons {
                get;
            }


            /// <summary>
            /// Returns the base future unchanged. Only when it completes after a loss in a
            /// non-runner level does the try-upgrade popup open, and that callback is bound to
            /// tracker so it can be cancelled.
            /// </summary>
            protected override Future<Unit> onButtonsActivated(bool won) {
                var future = base.onButtonsActivated(won);
                future.filter(_ => won == false && levelWasRunner == false)
                    .onCompleteCancellable(tracker, _ => tryUpgradePopupEnabled.value = true);
                return future;
            }

            /// <summary>
            /// These field initializers run before the base constructor. tryUpgradePopupEnabled
            /// drives the popup container and tint, and showCurrencies backs all three
            /// currency-view flags and stays false until coinTimer runs.
            /// </summary>
            private readonly IRxRef<bool> tryUpgradePopupEnabled = RxRef.a(false);
            private readonly IRxRef<bool> showCurrencies = new RxRef<bool>(false);
            public Init(LevelFinishedScreenSolvoNor backing, com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream, WorldModel world,
                FKRsGameConfig config, GameConfigCommon commonConfig, LORVARELAnalytics analytics,
                Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory,
                Option<LevelUpModule.Init> levelUpModule, Option<VirtualCoinsModule.Init> coinsModuleOpt,
                Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
                Option<Fn<Future<Unit>>> permissionAskerOpt)
                : base(backing, eventStream, world, config, commonConfig, analytics,
                    watchAdToGetMoreCoinsSound, ads, carMaterialFactory, F.none_, coinsModuleOpt, premiumCurrencyModuleOpt, permissionAskerOpt) {
                this.backing = backing;
                // Both options must be some, and the level-up module must be the SolvoNor variant.
                // Otherwise construction throws. The base gets none because this class handles
                // experience itself.
                this.levelUpModule = (SolvoNorLevelUpModule.Init) levelUpModule.get;
                gemsModule = premiumCurrencyModuleOpt.get;
                doubleCoinsAndExperiencePopup =
                    backing.doubleCoinsAndXpPopupPrefab.prefab.clone(null, null, backing.transform);

                additionalWinButtons = ImmutableArray.Create(backing.goToUpgradeScreenButtonOnWin);
                additionalLoseButtons = ImmutableArray.Create(backing.goToUpgradeScreenButtonOnLost);
                backing.weaponUpgradeOutlineOnWin.SetActive(false);
                backing.weaponUpgradeOutlineOnLost.SetActive(false);
                // Close and cancel are merged into one stream, and both only hide the popup.
                backing.closeTryUpgradePopup.onClick.join(backing.cancelTryUpgradePopup.onClick)
                    .subscribe(worldBoundTracker, _ => tryUpgradePopupEnabled.value = false);
                // The container and tint are switched together, so both always match the flag.
                tryUpgradePopupEnabled.subscribe(
                    worldBoundTracker, enabled => {
                        backing.tryUpgradePopupContainer.SetActive(enabled);
                        backing.tryUpgradePopupTint.SetActive(enabled);
                    }
                );
                // Accept and the two go-to-upgrade buttons share one handler that pushes the same
                // open-upgrade-screen event.
                backing.acceptTryUpgradePopup.onClick.join(backing.goToUpgradeScreenButtonOnWin.onClick)
                    .join(backing.goToUpgradeScreenButtonOnLost.onClick).subscribe(worldBoundTracker,
                        _ => eventStream.push(ScreenEventOpenUpgradeScreen.instance));
                collectedFirstGem = PrefVal.player.boolean("collected-first-gem", false);
            }

            public void prepareForShowing(Either<ExtraLevelId, LevelId> levelId,
                LevelCompletedSolvonorData data, GamePrefs gamePrefs, RaceEventData raceEventData,
                IRxVal<bool> expBoostIsBought, Option<WeaponUpgradeData.Init> weaponUpgradeDataOpt) {
                // Captured before base.prepareForShowing so the coins display can be reset to this
                // amount afterwards.
                startingCoins = coinsModule.model.savedValue;
                gemsCollected = data.gemsCollected;
                showCurrencies.value = false;
                levelWasRunner = data.levelWasRunner;
                backing.experienceText.text = 0.ToString();
                // Subscribes again on each call, bound to tracker. For each gem count it lights
                // the win-side or lose-side outline, chosen by finish place, when any unlocked
                // weapon costs no more than the owned gems: !(owned < price) means owned >= price,
                // so 5 gems against a price of 5 lights it. With weaponUpgradeDataOpt none, the
                // outlines stay as they are.
                gemsModule.model.rx.subscribe(tracker, ownedGems => {
                    foreach (var weaponUpgradeData in weaponUpgradeDataOpt) {
                        var outline = weaponUpgradeData.weapons.a.Any(a =>
                            a.isLocked.value == false && !(ownedGems < a.getCurrentGemPrice()));
                        backing.weaponUpgradeOutlineOnWin.SetActive(data.rcData.finishPlace.isWinner &&
                                                                    outline);
                        backing.weaponUpgradeOutlineOnLost.SetActive(!data.rcData.finishPlace.isWinner &&
                                                                     outline);
                    }
                });


                // For experience, any state other than Dead counts as a win.
                var wasWon = data.rcData.fkrData.levelCompleteData.commonData.state != WeaGameState.Dead;

                backing.gemsView.SetActive(gemsCollected != 0);
                backing.xpBoostIsBoughtToggle.setEnabled(expBoostIsBought.value);
                // On a win this is the table entry for the level; extra levels are indexed by
                // their position in world.binding.extraLevels. A loss gives some(0), and a lookup
                // past the table's end gives none.
                var expGain = wasWon
                        ? levelId.fold(
                            extraLevel => levelUpModule.expModule.extraLevelExpGain.a.get(world.binding.extraLevels.IndexOf(extraLevel)),
                            level => levelUpModule.expModule.levelExpGain.a.get(level.value)
                        )
                        : 0U.some();

                // Apply boost 
                expEarned = expGain.getOrElse(0U) * (uint) (expBoostIsBought.value ? 2 : 1);
                // The boost doubles first, then any place below first halves with rounding: a
                // table value of 30 becomes 60 with the boost and 30 in second place, or 15 in
                // second place without it. A missing entry leaves expEarned at 0.
                if(data.rcData.finishPlace.place > 1u) expEarned = (uint) Mathf.RoundToInt((float) expEarned / 2);

                // This error is logged after expEarned has already fallen back to 0.
                if (expGain.isNone)
                    Log.d.error($"Not enough exp levels in {nameof(LevelFinishedScreenSolvoNor)}.");
                // Lowers the gem display by the gems won, so coinTimer's tween from viewValue to
                // savedValue counts them back up; toIntClamped bounds the uint before subtracting.
                gemsModule.model.viewValue -= gemsCollected.toIntClamped();
                base.prepareForShowing(levelId, data.rcData, gamePrefs, raceEventData, true);
                // Resets the coins display to the saved amount captured before the base call.
                coinsModule.model.viewValue = startingCoins;
            }
            /// <summary>
            /// Runs four tweens in parallel for TWEEN_DURATION. The three labels count up from 0,
            /// while the gem display moves from its lowered view value to the saved value;
            /// experience is credited only when the whole timeline ends.
            /// </summary>
            protected override Future<Unit> coinTimer(int coins) {
                // Turns on the coins, experience and gem views together, through the shared flag.
                showCurrencies.value = true;
                coinsModule.model.refreshViewValue();
                var future = TweenTimeline.parallel(new TweenTimelineElement[] {
                    animateNumber(0, coins, backing.coinAmount),
                    animateNumber(0, expEarned.toIntClamped(), backing.experienceText),
                    animateNumber(0, gemsCollected.toIntClamped(), backing.gemsText),
                    Tweener.tweenFloat(gemsModule.model.viewValue, gemsModule.model.savedValue, Eases.linear,
                        TWEEN_DURATION,
                        v => gemsModule.model.viewValue = Mathf.RoundToInt(v))
                }).build().managed().play(true).onEnd.discardValue().toFuture();

                backing.coinsCollectSound.playIfSet();
                // This is the first credit of expEarned; a watched ad in showAdToDoubleCoin
                // credits it once more.
                future.onComplete(_ => levelUpModule.addExperience(expEarned));
                return future;
            }

            /// <summary>
            /// The return inside the loop means at most one pass. If showRewarded yields nothing,
            /// the future completes at once with nothing credited.
            /// </summary>
            protected override Future<Unit> showAdToDoubleCoin(CurrencyWinnings coins) {
                foreach (var result in ads.showRewarded(this.analyticsScreenName(), doubleCoinsPlacement)) {
                    return result.videoWatched.flatMap(watched => {
                        // When watched, coins.fullAmount is added again and expEarned is credited
                        // again, doubling both. The labels tween from single to double, so 100
                        // coins count from 100 to 200; an unwatched video credits nothing.
                        if (watched) {
                            watchIncentivizedInit.resetCooldownTimer();
                            // The watch-ad button is hidden and its cooldown reset once the reward
                            // is paid.
                            watchIncentivizedInit.setActive(false);
                            coinsModule.model.value += coins.fullAmount;
                            levelUpModule.addExperience(expEarned);
                            analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceCompleteDoubleCoins));
                            var target = coins.fullAmount * 2;
                            backing.coinsCollectSound.playIfSet();
                            return TweenTimeline.parallel(new[] {
                                animateNumber(coins.fullAmount, target, backing.coinAmount),
                                animateNumber(expEarned.toIntClamped(), (expEarned * 2).toIntClamped(), backing.experienceText)
                            }).build().managed().play(true).onEnd.discardValue().toFuture();
                        } else {
                            return Future.successful(F.unit);
                        }
                    });
                }

                return Future.successful(F.unit);
            }

            /// <summary>
            /// Bridges the popup result to a Unit future through a promise. Close shows the
            /// watch-ad button, animates it in and completes; Ok runs the ad flow and completes
            /// when that ends.
            /// </summary>
            protected override Future<Unit> showFreeCoinsPopup(CurrencyWinnings coins) {
                var future = Future<Unit>.async(out var promise);
                doubleCoinsAndExperiencePopup.show(coins.fullAmount, expEarned).onComplete(result => {
                    switch (result) {
                        case PopupResult.CloseClicked:
                            watchIncentivizedInit.setActive(true);
                            watchIncentivizedInit.animateIn();
                            promise.complete(F.unit);
                            break;
                        case PopupResult.OkClicked:
                            showAdToDoubleCoin(coins)
                                .onComplete(_ => promise.complete(F.unit));
                            break;
                    }
                });
                return future;
            }

            /// <summary>
            /// The tween writes each value into reference, and the subscription on tracker copies
            /// it into text as a string. Each call adds another subscription.
            /// </summary>
            private TweenTimelineElement animateNumber(int from, int to, Text text, float duration = TWEEN_DURATION) {
                var reference = RxRef.a(from);
                reference.subscribe(tracker, v => text.text = v.ToString());
                var tween = TweenOps.tween(TweenOps.intCeiled, from, to, false, Eases.linear, duration);
                return Tweener.a(tween, F.unit, (v, _, __) => (reference.value = v));
            }

            /// <summary>
            /// Hides the popup and refreshes the coins and gem view values that prepareForShowing
            /// and the tweens changed, then calls the base.
            /// </summary>
            public override void onLeave() {
                tryUpgradePopupEnabled.value = false;
                coinsModule.model.refreshViewValue();
                gemsModule.model.refreshViewValue();
                base.onLeave();
            }
            
            public override bool handleBack() {
                // Equal to popupOpen || tryClose() || base.handleBack(), evaluated in order with
                // short-circuit. An open popup consumes Back without trying the weapon-reward
                // close or the base, and the base runs only when neither of those consumes it.
                var wasBack = !(tryUpgradePopupEnabled.value == false && levelUpModule.weaponRewardBindingInit.tryClose() == false) || base.handleBack();
                // The popup is closed in every case, including after the base handled Back.
                tryUpgradePopupEnabled.value = false;
                return wasBack;
            }

            /// <summary>
            /// All three views share showCurrencies, so coins, experience and gems appear together
            /// once coinTimer starts.
            /// </summary>
            public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some((IScreenWithCoinsView) this);
            public IRxVal<bool> coinsViewEnabled => showCurrencies;
            public IRxVal<bool> expViewEnabled => showCurrencies;
            public IRxVal<bool> premiumCurrencyViewEnabled => showCurrencies;
        }
    }
}
