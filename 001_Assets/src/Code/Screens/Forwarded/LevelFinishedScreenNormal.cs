/*
 * A level finished screen. prepareForShowing clears the previous showing, marks a won level done
 * and stores a workflow that counts the level's time up over one second. onEnter activates the
 * object, runs that workflow and then shows the buttons for a win or a loss. Per-showing work
 * lives in tracker, which is cleared on each preparation and on leave. The subscription to next
 * lives in worldBoundTracker until disposeWorldBoundedScreen is called.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// The screen after a level: the level's time, then next (after a won level), replay and home.
  /// </summary>
  public abstract class LevelFinishedScreenNormal : ScreenBehaviour {
    [SerializeField, NotNull] UIClickForwarder _next, _replay, _home;
    [SerializeField, NotNull] Text _time;

    public abstract Init createScreen(
      com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream, WorldModel world,
      IGameSpecificConfig config, GameConfigCommon commonConfig, LORVARELAnalytics analytics,
      Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory,
      Option<FreeCoinsPopupPrefab> freeCoins, Option<LevelUpModule.Init> levelUpModule,
      Option<VirtualCoinsModule.Init> coinsModuleOpt,
      Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
      Option<System.Fn<Future<Unit>>> permissionAskerOpt
    );

    /// <summary>
    /// Made once for a world and shown after each of its levels: <see cref="prepareForShowing"/>
    /// readies it, entering it plays <see cref="workflow"/> and then shows the buttons.
    /// </summary>
    public abstract class Init : DefaultScreen, GameUsableScreen {
      readonly LevelFinishedScreenNormal backing;
      protected readonly WorldModel world;
      protected readonly LORVARELAnalytics analytics;
      /// <summary>Lives for one showing.</summary>
      protected readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>Lives as long as the screen.</summary>
      protected readonly DisposableTracker worldBoundTracker = new DisposableTracker();
      /// <summary>
      /// Starts as an already completed future, so entering before any preparation shows the
      /// buttons at once; prepareForShowing replaces it and subclasses wrap it.
      /// </summary>
      protected System.Fn<Future<Unit>> workflow = () => Future.successful(F.unit);
      readonly Subject<Option<ScreensEnum>> _next = new Subject<Option<ScreensEnum>>();
      /// <summary>
      /// Outcome of the last prepared level; onEnter reads it to choose the buttons.
      /// </summary>
      bool won;

      protected Init(LevelFinishedScreenNormal backing, WorldModel world, LORVARELAnalytics analytics) : base(ScreensEnum.LevelFinished) {
        this.backing = backing;
        this.world = world;
        this.analytics = analytics;
        // Subscribed once for the screen's life; goToOnNextPress is read at click time, so an
        // override can answer differently between showings.
        backing._next.onClick.subscribe(worldBoundTracker, _ => _next.push(goToOnNextPress));
      }

      public override GameObject gameObject => backing.gameObject;

      /// <summary>Next is pressed: some when a screen is to be shown before the next level.</summary>
      public com.beltelor.LORVARELLib.Reactive.IObservable<Option<ScreensEnum>> next => _next;
      public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> replay => backing._replay.onClick;
      public com.beltelor.LORVARELLib.Reactive.IObservable<Unit> home => backing._home.onClick;

      /// <summary>Read once on each press of next.</summary>
      protected virtual Option<ScreensEnum> goToOnNextPress => F.none<ScreensEnum>();
      protected virtual ImmutableArray<UIClickForwarder> additionalWinButtons => ImmutableArray<UIClickForwarder>.Empty;
      protected virtual ImmutableArray<UIClickForwarder> additionalLoseButtons => ImmutableArray<UIClickForwarder>.Empty;
      public virtual Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none<IScreenWithCoinsView>();

      /// <summary>A won level counts as done in its world, so the next one unlocks.</summary>
      public virtual void prepareForShowing(
        Either<ExtraLevelId, LevelId> levelId, LevelCompletedFkrData data, bool skipTimeAndStarsAnimation = false
      ) {
        // Cancels the previous showing's pending work, such as a button activation still waiting
        // on its workflow.
        tracker.Dispose();
        hideAll();
        var common = data.levelCompleteData.commonData;
        won = common.state.isWon();
        // Only a regular level, the right side of the Either, is marked done; an extra level is
        // not.
        if (won) foreach (var level in levelId.rightValue) world.levelCompleted(level.value);
        // When the animation is skipped the full time shows at once; otherwise it starts at 0:00
        // and the tween counts up.
        showTime(skipTimeAndStarsAnimation ? common.time : 0);
        // A lambda, so the tween starts only when the screen is entered. For example, a time of 75
        // seconds counts from 0:00 to 1:15 over one second.
        workflow = () => skipTimeAndStarsAnimation
          ? Future.successful(F.unit)
          : Tweener.tweenFloat(0, common.time, Eases.linear, 1f, showTime).managed().play(true).onEnd.discardValue().toFuture();
      }

      /// <summary>
      /// Minutes and zero-padded seconds: 75.4 gives 1:15. The format has no hours, so 3661 seconds
      /// shows as 1:01.
      /// </summary>
      void showTime(float seconds) => backing._time.text = TimeSpan.FromSeconds(seconds).ToString(@"m\:ss");

      protected virtual void hideAll() {
        // Hides every button the screen can show so nothing carries over from the previous
        // showing; onButtonsActivated turns the right ones back on.
        foreach (var button in additionalWinButtons.AddRange(additionalLoseButtons).Add(backing._next).Add(backing._replay).Add(backing._home))
          button.gameObject.SetActive(false);
      }

      /// <summary>
      /// Next and the extra win buttons show only after a win, the extra lose buttons only after a
      /// loss, and replay and home in both cases.
      /// </summary>
      protected virtual Future<Unit> onButtonsActivated(bool won) {
        backing._next.gameObject.SetActive(won);
        backing._replay.gameObject.SetActive(true);
        backing._home.gameObject.SetActive(true);
        foreach (var button in additionalWinButtons) button.gameObject.SetActive(won);
        foreach (var button in additionalLoseButtons) button.gameObject.SetActive(!won);
        return Future.successful(F.unit);
      }

      public override void onEnter() {
        base.onEnter();
        // Tracked, so leaving before the workflow ends cancels the callback and the buttons are
        // not shown on a left screen.
        tracker.track(workflow().onCompleteCancellable(_ => onButtonsActivated(won)));
      }

      public override void onLeave() {
        // Disposed before the object is deactivated, so the work of this showing stops first.
        tracker.Dispose();
        base.onLeave();
      }

      /// <summary>
      /// The only place where the subscription made in the constructor is dropped.
      /// </summary>
      public void disposeWorldBoundedScreen() => worldBoundTracker.Dispose();

      public void Dispose() {}
    }
  }
}
