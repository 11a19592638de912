/*
 * Shows a row of five day cards around the player's current streak day and animates the current
 * card in. On collect, it grants that day's coins or boxes and plays a hand-off animation before
 * moving to the next screen. The MonoBehaviour holds the prefabs and tween settings, while the
 * nested Init class holds the runtime state and drives everything. The expected order is
 * updateForChangeScreen, which rebuilds the cards and arms the screen change, then onEnter, which
 * plays the intro. A collect click or a back press then runs the claim, whose animations end by
 * pushing outroComplete. When a rewarded ad is ready, coins can be doubled by watching it.
 */
using System.Collections.Generic;
using Assets.Code.Currency;
using Assets.Code.Screens;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Ads;
using Assets.Code.GameType;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using AdvancedInspector;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using DG.Tweening;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Components.animations;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.LocalNotifications;

namespace Assets.Code.Daily {
/// <summary>
/// Holds the prefabs, scene references and tween settings set in the inspector; every runtime step
/// lives in the nested Init, which reads these through its backing reference.
/// </summary>
public class DailyRewards : ScreenBehaviour {
    /// <summary>
    /// These names group the tween fields below in the inspector; each constant is used only as a
    /// Group attribute argument.
    /// </summary>
    const string GROUP_SCALE_DOWN = "Scale Down";
    const string GROUP_MOVE_DAY_TO_CENTER = "Move Current Day to Center";
    const string GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN = "Outro - current day scale down";

    [SerializeField, NotNull] private DailyRewardDayBinding dayBindingPrefab;
    [SerializeField, NotNull] private Transform horizontalLine;

    [SerializeField, NotNull] private UIClickForwarder collect;
    [SerializeField, NotNull] private SinusoidScale collectSinusoidScale;
    [SerializeField, NotNull] private GameObject boxPrefab;
    
    [SerializeField, NotNull] private NotificationTextsLists localNotificationTexts;

    /// <summary>
    /// Each visit builds SHOWN_DAYS cards, and MID_DAY_INDEX picks the centre one; MID_DAY_INDEX
    /// must stay below SHOWN_DAYS because the claim animation indexes days with it.
    /// </summary>
    private const int SHOWN_DAYS = 5;
    private const int MID_DAY_INDEX = 2;

    /// <summary>
    /// Each read makes a new pick from localNotificationTexts, passing the two given strings along
    /// with the call.
    /// </summary>
    public NotificationTexts notificationTexts => localNotificationTexts.randomLocalNotificationText(
        "You've got a gift!",
        "Click on me and claim it now."
    );

    /// <summary>
    /// Duration and ease for shrinking the whole card row to zero when a reward is claimed.
    /// </summary>
    [SerializeField, Group(GROUP_SCALE_DOWN)] private float scaleDownDuration = 0.25f;
    [SerializeField, Group(GROUP_SCALE_DOWN)] private Ease scaleDownEase = Ease.InCubic;

    /// <summary>
    /// Used by outro to shrink the lifted current-day card before it is destroyed.
    /// </summary>
    [SerializeField, Group(GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN)] private float outroCurrentDayScaleDownDuration = 0.25f;
    [SerializeField, Group(GROUP_OUTRO_CURRENT_DAY_SCALE_DOWN)] private Ease outroCurrentDayScaleDownEase = Ease.Linear;

    /// <summary>
    /// Used to slide the current-day card to the centre card's spot when it is not already in the
    /// middle.
    /// </summary>
    [SerializeField, Group(GROUP_MOVE_DAY_TO_CENTER)] private float moveDayToCenterDuration = 0.5f;
    [SerializeField, Group(GROUP_MOVE_DAY_TO_CENTER)] private Ease moveDayToCenterEase = Ease.InOutBounce;

    /// <summary>
    /// Runtime side of the screen. It owns the built cards and the index of the current one, plus
    /// two subjects: backButtonClicked, which counts as a collect click, and outroComplete, which
    /// signals the end of the claim sequence.
    /// </summary>
    public class Init : DefaultScreen, GameUsableScreen, IScreenWithCoinsView {
        private readonly DailyRewards backing;
        private readonly FKRsStateModel gameModel;
        private readonly GameCoinsModel gameCoinsModel;
        private readonly GameCurrencyView.Init gameCoinsView;
        private readonly BuyBoxButton.Init buyBoxButton;
        private readonly IObserver<ScreenEvent> eventStream;
        private readonly Subject<Unit> backButtonClicked = new Subject<Unit>();
        private readonly List<DailyRewardDayBinding> days = new List<DailyRewardDayBinding>();
        /// <summary>
        /// Starts false, so the coin counter stays hidden until the first coin claim turns it on.
        /// </summary>
        private readonly IRxRef<bool> _coinsViewEnabled = RxRef.a(false);
        /// <summary>
        /// Kept so reinit can restore the row after the claim animation has scaled it to zero.
        /// </summary>
        private readonly Vector3 originalTransformScale;
        private readonly Option<SoundInfo> getBackForMoreCoinsSound;
        private readonly GameObjectPool<GameObject> coinPool;
        private readonly GameObjectPool<GameObject> boxPool;
        private readonly RewardedAds ads;
        private readonly RewardedPlacement doubleDailyPlacement = RewardedPlacements.DOUBLE_DAILY_REWARD;
        private readonly FreeCoinsPopup freeCoinsPopup;
        private readonly ImmutableArray<WorldModel> worlds;
        private readonly LORVARELAnalytics analytics;
        private readonly SoundInfo coinCollectAudio;
        private readonly Subject<Unit> outroComplete = new Subject<Unit>();
        private readonly DailyCarRewardEnabled dailyCarRewardEnabled;

        public Init(
            DailyRewards backing, 
            FKRsStateModel gameModel, 
            GameCurrencyView.Init gameCoinsView, GameCoinsModel gameCoinsModel, BuyBoxButton.Init buyBoxButton, 
            SoundInfo coinCollectAudio,
            IObserver<ScreenEvent> eventStream, Option<SoundInfo> getBackForMoreCoinsSound, GameObjectPool<GameObject> coinPool, RewardedAds ads, FreeCoinsPopupPrefab freeCoinsPopupPrefab, 
            ImmutableArray<WorldModel> worlds, LORVARELAnalytics analytics,
            DailyCarRewardEnabled dailyCarRewardEnabled
        ) 
            : base(ScreensEnum.DailyReward, null) 
        {
            this.backing = backing;
            this.gameModel = gameModel;
            this.gameCoinsModel = gameCoinsModel;
            this.gameCoinsView = gameCoinsView;
            this.buyBoxButton = buyBoxButton;
            this.coinCollectAudio = coinCollectAudio;
            this.eventStream = eventStream;
            this.getBackForMoreCoinsSound = getBackForMoreCoinsSound;
            this.coinPool = coinPool;
            this.ads = ads;
            this.worlds = worlds;
            this.analytics = analytics;
            this.dailyCarRewardEnabled = dailyCarRewardEnabled;
            // The popup is built once, hidden, under the screen's own transform and reused for
            // each coin claim.
            freeCoinsPopup = freeCoinsPopupPrefab.prefab.clone(parent: backing.transform, setActive: false);
            // Boxes fly through their own pool built from boxPrefab, while coins use the pool
            // passed in.
            boxPool = GameObjectPool.a(GameObjectPool.Init<GameObject>.withReparenting($"Box {nameof(GameObjectPool)}", () => Instantiate(backing.boxPrefab)));
            // The collect button's pulse stays off until play has scaled the button in.
            backing.collectSinusoidScale.enabled = false;
            originalTransformScale = backing.transform.localScale;
        }

        /// <summary>
        /// Must run before onEnter, since play reads the cards that reinit builds. The one-shot
        /// subscription is what ends the screen: when outro pushes outroComplete, screen events are
        /// unblocked and the change to nextScreen is sent.
        /// </summary>
        public Init updateForChangeScreen(GameUsableScreen nextScreen) {
            reinit();
            outroComplete.subscribeForOneEvent(backing.gameObject.asDisposableTracker(), _ => {
                _blockScreenEvents.value = false;
                eventStream.push(new ScreenEventChangeToScreen(nextScreen));
            });
            return this;
        }

        public override void onEnter() {
            base.onEnter();
            play();
        }

        private DailyRewardsModel dailyRewardsModel => gameModel.dailyRewardsModel;
        private GameFreeBoxesModel gameFreeBoxesModel => gameModel.gameFreeBoxes;

        /// <summary>
        /// Rebuilds the five cards from the current streak. For any streak of zero or more, exactly
        /// one card has dayIndex equal to streakLength. A streakLength of 0 or 1 puts it on card 0
        /// or 1; from 2 on, startingDay is streakLength minus 2, so it lands on card 2.
        /// </summary>
        private void reinit() {
            // The truthiness check skips cards Unity has already destroyed, such as the current
            // card removed by outro.
            foreach (var day in days)
                if (day) Destroy(day.gameObject);

            days.Clear();
            // Undoes the scale-to-zero left by an earlier claim.
            backing.transform.localScale = originalTransformScale;

            var streakLength = dailyRewardsModel.streakLength;
            // The current day stands in the middle card once there are enough earlier days to
            // fill the cards before it. For example, with streakLength 3 the cards read Day 2 to
            // Day 6.
            var startingDay = System.Math.Max((int)streakLength - MID_DAY_INDEX, 0);

            var coinOffset = startingDay;
            var boxOffset = 0;
            for (var i = 0; i < SHOWN_DAYS; i++) {
                var day = backing.dayBindingPrefab.clone(parent: backing.horizontalLine);
                days.Add(day);

                var dayIndex = i + startingDay;
                var dayNumber = dayIndex + 1;

                day.gameObject.SetActive(true);
                day.dayText.text = $"Day {dayNumber}";
                var reward = DailyRewardsModel.getDailyRewardByDay(dayNumber, worlds, dailyCarRewardEnabled: dailyCarRewardEnabled);
                // Only days before the streak get a checkmark here; the current day's checkmark is
                // shown later by play's pop-in animation.
                day.checkmark.SetActive((dayIndex < streakLength));

                // This is the card to claim. Its reward and card are captured in the handler.
                // Joining backButtonClicked means a back press claims just as a collect click
                // does, and the one-event subscription lets only the first of them through.
                if (dayIndex == streakLength) {
                    day.activeBackground.SetActive(true);
                    currentDayIndex = i;
                    backing.collect.onClick.join(backButtonClicked).subscribeForOneEvent(backing.gameObject.asDisposableTracker(), _ => onCollectClicked(reward, day, dayNumber));
                }

                day.passiveBackground.SetActive((dayIndex != streakLength));

                foreach (var coinReward in reward.reward.leftValue) {
                    // coinOffset starts at startingDay and grows with each coin card, and it is
                    // clamped to the last tier. For example, with streakLength 3 and 4 tiers, the
                    // first coin card shows tier index 1 and the later ones climb to 3.
                    day.coinRewardTiers[System.Math.Min(coinOffset, day.coinRewardTiers.Count - 1)].SetActive(true);
                    day.dayAmount.text = createCoinDayText(coinReward.amount);
                    coinOffset += 1;
                }

                // Box cards count from zero in boxOffset and climb one tier per box card, clamped
                // to the last tier like the coin cards.
                if (reward.reward.isRight) {
                    day.boxesRewardTiers[System.Math.Min(boxOffset, day.boxesRewardTiers.Count - 1)].SetActive(true);
                    day.dayAmount.text = "Suprise Box!";
                    boxOffset += 1;
                }
            }
        }

        private static string createCoinDayText(int coinAmount) => $"{coinAmount}";

        /// <summary>
        /// Grants the current day's reward. Coins and boxes each go through onRewardClaim, which
        /// records the claim in the model and runs the card animation, and each path ends by
        /// calling outro.
        /// </summary>
        private void onCollectClicked(DailyRewardsModel.DailyReward reward, DailyRewardDayBinding day, int dayNumber) {
            // Coins and boxes fly for this span before the counters update.
            var coinTransferAnimationDuration = 2.seconds();
            foreach (var coinReward in reward.reward.leftValue) {
                var amount = coinReward.amount;
                // Saves the coins at once and reports them. The shown counter is raised only after
                // the claim animation and the coin flight finish, so the display lags the saved
                // total during the animation.
                void claimReward(int coinAmount, bool watchedAd) {
                    gameCoinsModel.savedValue += coinAmount;
                    CurrencyModel.saveOnDisk();
                    analytics.report(new AE_Coins(true, coinAmount, AE_Coins.Action.DailyReward));
                    analytics.report(new AE_DailyRewards(dayNumber, watchedAd));
                    onRewardClaim().onComplete(_ => {
                        _coinsViewEnabled.value = true;
                        // Fifteen coin sprites fly no matter how many coins are granted.
                        const int coinCount = 15;
                        
                        CoinTransferAnimation.spawnNewCoins(coinCount, coinTransferAnimationDuration, coinCollectAudio, currentDay.transform, coinPool, () => gameCoinsView.iconTransform.position)
                            .subscribeForOneEvent(backing.gameObject.asDisposableTracker(), __ => {
                                gameCoinsModel.viewValue += coinAmount;
                                // Outro waits for the counter tween, so the new total is shown
                                // before the card shrinks.
                                ASync.WithDelay(gameCoinsView.currencyTweenDuration, outro);
                            });
                    });
                }
                // With a double-reward ad ready, the player chooses in the popup; otherwise the
                // plain amount is granted with watchedAd false.
                if (ads.rewardedAdAvailable(doubleDailyPlacement).value.isAvailable()) {
                    freeCoinsPopup.show(amount).onComplete(result => {
                        switch (result) {
                            case FreeCoinsPopup.PopupResult.CloseClicked:
                                claimReward(amount, false);
                                break;
                            case FreeCoinsPopup.PopupResult.OkClicked:
                                // An empty result from showRewarded counts as not watched. A
                                // watched ad doubles the amount, so 50 becomes 100, and the card
                                // text is updated to show it before claiming.
                                ads.showRewarded(this.analyticsScreenName(), doubleDailyPlacement)
                                    .fold(() => Future.successful(false), r => r.videoWatched)
                                    .onComplete(watched => {
                                        var rewardAmount = watched ? amount * 2 : amount;
                                        day.dayAmount.text = createCoinDayText(rewardAmount);
                                        claimReward(rewardAmount, watched);
                                    });
                                break;
                        }
                    });
                }
                else claimReward(amount, false);
            }

            foreach (var boxReward in reward.reward.rightValue) {
                // Enables the buy-box button whose position the boxes fly toward.
                buyBoxButton.isActive.value = true;
                gameFreeBoxesModel.savedBoxes += boxReward.amount;
                onRewardClaim().onComplete(_ => {
                    var boxCount = boxReward.amount;
                    CoinTransferAnimation.spawnNewCoins(boxCount, coinTransferAnimationDuration, coinCollectAudio, currentDay.transform, boxPool, () => buyBoxButton.transform.position)
                        .subscribe(backing.gameObject.asDisposableTracker(), __ => gameFreeBoxesModel.viewBoxes += 1);
                    // Outro is timed from the flight length plus half a second, not from the
                    // boxes' arrival.
                    ASync.WithDelay(coinTransferAnimationDuration + 500.millis(), outro);
                });
            }
        }

        /// <summary>
        /// Set by reinit to the card whose day equals the streak; currentDay reads days through it.
        /// </summary>
        private int currentDayIndex;
        private DailyRewardDayBinding currentDay => days[currentDayIndex];

        private Future<Unit> onRewardClaim() {
            dailyRewardsModel.claimReward();
            return onRewardClaimAnimation();
        }

        /// <summary>
        /// Lifts the current card out of the row by reparenting it to the screen's parent, so it
        /// keeps its size while the row shrinks to zero. The future completes at once when the card
        /// already sits in the middle. Otherwise it completes after the card moves to the middle
        /// card's position, which is read when the move starts.
        /// </summary>
        private Future<Unit> onRewardClaimAnimation() {
            return Future<Unit>.async(promise => {
                currentDay.transform.SetParent(backing.transform.parent);
                currentDay.checkmarkBox.gameObject.SetActive(false);
                currentDay.checkmark.SetActive(false);

                backing.transform.DOScale(Vector3.zero, backing.scaleDownDuration).SetEase(backing.scaleDownEase);

                if (currentDayIndex == MID_DAY_INDEX)
                    promise.complete(F.unit);
                else
                    currentDay.transform.DOMove(days[MID_DAY_INDEX].transform.position, backing.moveDayToCenterDuration).SetEase(backing.moveDayToCenterEase).OnComplete(() => promise.complete(F.unit));
            });
        }

        /// <summary>
        /// Shrinks the lifted card and then destroys it; the push on outroComplete triggers the
        /// screen change armed by updateForChangeScreen.
        /// </summary>
        private void outro() {
            currentDay.transform.DOScale(Vector3.zero, backing.outroCurrentDayScaleDownDuration)
                      .SetEase(backing.outroCurrentDayScaleDownEase)
                      .OnComplete(() => {
                           Destroy(currentDay.gameObject);
                           outroComplete.push(F.unit);
                       });
        }

        /// <summary>
        /// Blocks screen events until the outro unblocks them and hides the collect button at zero
        /// scale. One frame later it pops in the current day's checkmark, then the collect button,
        /// and only then starts the button's pulse.
        /// </summary>
        private void play() {
            _blockScreenEvents.value = true;
            backing.collect.transform.localScale = Vector3.zero;
            getBackForMoreCoinsSound.playIfSet();

            ASync.NextFrame(() => {
                currentDay.checkmark.transform.localScale = Vector3.zero;
                currentDay.checkmark.gameObject.SetActive(true);
                currentDay.checkmark.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(
                    () => {
                        backing.collect.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InSine).OnComplete(
                            () => backing.collectSinusoidScale.enabled = true
                        );
                    }
                );
            });
        }

        public void Dispose() {
        }

        /// <summary>
        /// Returning false keeps this screen out of the screen history.
        /// </summary>
        public override bool recordInHistory(IScreen<ScreensEnum> newScreen) => false;
        public override bool backButtonEnabled => false;

        /// <summary>
        /// Besides triggering the collect flow, a back press tries to close the double-reward popup
        /// if it is open.
        /// </summary>
        public override bool handleBack() {
            backButtonClicked.push(F.unit);
            freeCoinsPopup.tryClose();
            return true;
        }
        public override GameObject gameObject => backing.gameObject;
        public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some((IScreenWithCoinsView) this);
        /// <summary>
        /// The coin counter appears only after a coin claim; the exp and premium counters stay off
        /// on this screen.
        /// </summary>
        public IRxVal<bool> coinsViewEnabled => _coinsViewEnabled;
        public IRxVal<bool> expViewEnabled => RxVal.cached(false);
        public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);        
    }
}
}
