/*
 * Shows the end-of-race screen for one race mode, adding a place and trophy reveal in front of the
 * base screen's flow when the race is won. createScreen builds the nested Init, which reads the
 * winning box's starting layout once. prepareForShowing then records the finishing place and, on a
 * win, puts the trophy show and hide steps ahead of the inherited workflow. It also reports a
 * race-end analytics event. getRandomWinnings uses the stored place to rebuild currency winnings
 * with the trophy's percentage, so the place must be recorded before the winnings are computed.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using Code;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;

namespace Assets.Code.Screens.Forwarded
{
    public class LevelFinishedScreenRC : LevelFinishedScreenWithCoins
    {
        /// <summary>
        /// Serialized reference to the box that shows the place number, the trophy sprite and their
        /// animations.
        /// </summary>
        [SerializeField][NotNull] private WinningBoxRc winningBoxRc;

        /// <summary>
        /// The incoming config is cast to FKRsGameConfig, so any other config type throws
        /// InvalidCastException here. levelUpModule is accepted but not passed on to Init.
        /// </summary>
        public override LevelFinishedScreenNormal.Init createScreen(
            IObserver<ScreenEvent> eventStream,
            WorldModel world,
            IGameSpecificConfig config,
            GameConfigCommon commonConfig,
            LORVARELAnalytics analytics,
            Option<SoundInfo> watchAdToGetMoreCoinsSound,
            RewardedAds ads,
            CarMaterialFactory carMaterialFactory,
            Option<FreeCoinsPopupPrefab> freeCoins,
            Option<LevelUpModule.Init> levelUpModule,
            Option<VirtualCoinsModule.Init> coinsModuleOpt,
            Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
            Option<System.Fn<Future<Unit>>> permissionAskerOpt
        ) => new Init(
             this, eventStream, world, (FKRsGameConfig)config,
             commonConfig, analytics, watchAdToGetMoreCoinsSound, 
             ads, carMaterialFactory, freeCoins, coinsModuleOpt, 
             premiumCurrencyModuleOpt,
             permissionAskerOpt
        );
        
        /// <summary>
        /// Hides the base Init type so that createScreen's return value carries this screen's
        /// trophy behaviour.
        /// </summary>
        public new class Init : LevelFinishedScreenWithCoins.Init
        {
            /// <summary>
            /// Screen component this Init drives; its box is read through the winningBoxRc property
            /// below.
            /// </summary>
            readonly LevelFinishedScreenRC backing;
            readonly int siblingIndex;
            readonly float backgroundAlpha;
            /// <summary>
            /// Stays None until the first prepareForShowing call and is never cleared, so later
            /// calls keep the place from the most recent race.
            /// </summary>
            Option<FinishData> placeFinishedOpt = Option<FinishData>.None;
            
            public Init(
                LevelFinishedScreenRC backing, IObserver<ScreenEvent> eventStream, 
                WorldModel world, FKRsGameConfig config, GameConfigCommon commonConfig, 
                LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, 
                RewardedAds ads, CarMaterialFactory carMaterialFactory,
                Option<FreeCoinsPopupPrefab> freeCoins,
                Option<VirtualCoinsModule.Init> coinsModuleOpt,
                Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
                Option<System.Fn<Future<Unit>>> permissionAskerOpt
            ) : base(
                backing, eventStream, world, config, commonConfig, analytics, watchAdToGetMoreCoinsSound,
                ads, carMaterialFactory, freeCoins, coinsModuleOpt, premiumCurrencyModuleOpt,
                permissionAskerOpt
            ) {
                this.backing = backing;
                // Captured once from the box's initial layout so each win can restore the same
                // opacity and ordering before the animations run.
                backgroundAlpha = backing.winningBoxRc.background.color.a;
                siblingIndex = backing.winningBoxRc.transform.GetSiblingIndex();
            }

            WinningBoxRc winningBoxRc => backing.winningBoxRc;
            
            public virtual void prepareForShowing(
                Either<ExtraLevelId, LevelId> levelId, LevelCompletedRcData data,
                GamePrefs gamePrefs, RaceEventData raceEventData,
                bool skipTimeAndStarsAnimation = false
            ) {
                // Assigned before any other step so that getRandomWinnings, which reads this
                // field, sees this race's place.
                placeFinishedOpt = data.finishPlace.some();
                
                hideAll();
                prepareForShowing(levelId, data.fkrData, skipTimeAndStarsAnimation);

                // Lost races skip the trophy sequence and keep the inherited workflow unchanged.
                if (data.fkrData.levelCompleteData.commonData.state.isWon()) {
                    winningBoxRc.transform.SetSiblingIndex(siblingIndex);
                    winningBoxRc.background.applyAlpha(backgroundAlpha);
                    // Stays disabled when the place has no trophy; showTrophy reads this flag to
                    // decide when the place text animates.
                    winningBoxRc.placeTrophy.enabled = false;
                    
                    winningBoxRc.transform.localScale = Vector3.one;
                    winningBoxRc.placeText.text = "";
                    winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
                    
                    var finishData = data.finishPlace;
                    winningBoxRc.placeText.text = $"{finishData.place}";
                    foreach (var trophy in winningBoxRc.trophies.trophyByPlace(finishData)) {
                        winningBoxRc.placeTrophy.sprite = trophy.trophySprite;
                        winningBoxRc.placeTrophy.enabled = true;
                    }

                    // The current workflow is copied to a local first; a lambda that called
                    // workflow itself would pick up the reassigned value and call itself forever.
                    var baseWorkflow = workflow;
                    workflow = () => showTrophy(600.millis())
                        .flatMap(_ => hideTrophy())
                        .flatMap(_ => baseWorkflow());
                }
                
                var common = data.fkrData.levelCompleteData.commonData;
                // Car winnings are reported as 0 coins. Time and distance are floored to whole
                // numbers, so 12.9 is reported as 12.
                analytics.report(new AE_RaceEnd(
                    gamePrefs, raceEventData, coinsModule.model.value,
                    winnings.value.fold(_ => 0, crypto => crypto.fullAmount), 
                    Mathf.FloorToInt(common.time), Mathf.FloorToInt(common.distance), world.levelsCompleted.value,
                    data.finishPlace.place
                ));
            }

            protected override Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
                uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars,
                System.Fn<CurrencyWinnings> getCurrencyWinnings
            ) {
                // Only currency winnings are rewritten, and only when a place is known; car
                // winnings, and any winnings while no place is set, are returned unchanged.
                var winningsMayBe = base.getRandomWinnings(finishedTimes, rewards, eligibleCars, getCurrencyWinnings);
                foreach (var currencyWinnings in winningsMayBe.rightValue) {
                    foreach (var placeFinished in placeFinishedOpt) {
                        var coinsAmount = currencyWinnings.fullAmount;
                        // A place with no matching trophy falls back to a percentage of 0.25.
                        var percentFromCoinsReward = winningBoxRc.trophies.trophyByPlace(placeFinished)
                            .fold(0.25f, trophy => trophy.percentFromCoinsReward);
                        var rewardAmount = new CurrencyWinnings(coinsAmount, percentFromCoinsReward
                        );
                        return new Either<CarWinnings, CurrencyWinnings>(rewardAmount);
                    }
                }

                return winningsMayBe;
            }

            /// <summary>
            /// With a trophy sprite shown, the place text waits for the trophy animation to finish;
            /// without one, it plays at the same time as the trophy animation.
            /// </summary>
            Future<Unit> showTrophy(Duration showTrophyTime) {
                var showTextWithMainAnimation = !winningBoxRc.placeTrophy.enabled;
                winningBoxRc.gameObject.SetActive(true);
                winningBoxRc.trophyAnimation.DORestart();
                winningBoxRc.placeTextAnimation.gameObject.SetActive(false);
                if (showTextWithMainAnimation) textAnimation();
                
                // The future completes only after the whole coroutine has finished, including
                // playing the animation backwards.
                return Future.fromCoroutine(showTrophyAnimations(showTrophyTime, showTextWithMainAnimation));
            }

            /// <summary>
            /// Example: a 0.5 s trophy animation, a 0.3 s text animation and 600 ms give 0.5 + 0.3
            /// + 0.6 + 0.5 = 1.9 s in total.
            /// </summary>
            IEnumerator showTrophyAnimations(Duration showTrophyTime, bool showTextWithMainAnimation) {
                yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
                if (!showTextWithMainAnimation) textAnimation();
                // The text's own duration is always waited here, even when the text started with
                // the trophy animation.
                yield return new WaitForSeconds(winningBoxRc.placeTextAnimation.duration + showTrophyTime.seconds);

                winningBoxRc.trophyAnimation.DOPlayBackwards();
                yield return new WaitForSeconds(winningBoxRc.trophyAnimation.duration);
                winningBoxRc.gameObject.SetActive(false);
            }

            /// <summary>
            /// Activates the object before restarting so the tween plays on a visible object;
            /// showTrophy deactivated it just before.
            /// </summary>
            void textAnimation() {
                winningBoxRc.placeTextAnimation.gameObject.SetActive(true);
                winningBoxRc.placeTextAnimation.DORestart();
            }

            Future<Unit> hideTrophy() {
                // showTrophy's animations have already played it backwards and hidden the box.
                if (!winningBoxRc.gameObject.activeSelf) return Future.successful(F.unit);
                // Plays the trophy animation backwards and finishes after one full
                // trophy-animation duration.
                winningBoxRc.trophyAnimation.DOPlayBackwards();
                return Future.delay(Duration.fromSeconds(winningBoxRc.trophyAnimation.duration), F.unit);
            }
        }
    }

}
