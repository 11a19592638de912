/*
 * Builds the world selection screen. Its Init clones one world button per world model into the
 * grid, numbers the buttons from 1, and pushes the clicked world out through worldClick after
 * reporting an analytics event. Controller-driven scrolling is on only while the screen is entered
 * and the scroll content fits horizontally; a local flag is zipped with the scroll rect's fit
 * signal to decide this. An optional mini-games world entry gets a bounce tween that starts
 * paused, plays on onEnter and pauses again on disable. A buy-all banner is cloned under the
 * screen, and changing its visibility refreshes each world button.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using static Assets.Code.Init.ScreensInitPart;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : ScreenBehaviour {
    [SerializeField, NotNull] private GameObject grid;
    [SerializeField, NotNull] private ControllerScrollingGameObject controllerScrolling;
    [SerializeField, NotNull] private CustomScrollRect customScrollRect;

    public class Init : DefaultScreen, IHasBuyWholeGameButton, GameUsableScreen {
      readonly WorldSelectScreen backing;
      private readonly BuyAllBanner buyAllBanner;
      readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      private readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Starts false so controller scrolling stays off until onEnter sets it; disable sets it back
      /// to false.
      /// </summary>
      private readonly IRxRef<bool> controllerScrollingEnabled = RxRef.a(false);
      /// <summary>
      /// None when no mini-games world factory is given; otherwise holds a tween that is created
      /// paused.
      /// </summary>
      private readonly Option<Tweener> miniGamesWorldAnimation;

      public Init(
        WorldSelectScreen backing, ImmutableArray<WorldModel> worlds, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse, Option<CreateMiniGamesWorldFn> createMiniGamesWorldFn,
        CarMaterialFactory carMaterialFactory, WorldButton buttonPrefab,
        BuyAllBanner buyAllBannerPrefab, LORVARELAnalytics analytics
      ) : base(ScreensEnum.WorldSelect) {
        this.backing = backing;
        buyAllBanner = buyAllBannerPrefab.clone(parent: backing.transform);

        var controllerScrolling = new ControllerScrollingGameObject.Init(
          backing.controllerScrolling, canvasCamera, mouse, backing.customScrollRect.some()
        );
        // The scroller is enabled only when both signals are true (F.and2). The subscription is
        // held by tracker, so Dispose ends it.
        controllerScrollingEnabled.zip(backing.customScrollRect.contentFitsHorizontal, F.and2)
          .subscribe(tracker, controllerScrolling.setEnabled);
        tracker.track(controllerScrolling);

        // fn builds the mini-games world under the grid. The bounce tween targets the inner
        // element of the first tuple item and is paused at once, so it runs only between onEnter
        // and disable.
        miniGamesWorldAnimation = createMiniGamesWorldFn.map(fn =>
          WorldButton.Init.createWorldBounceAnimation(
            fn(backing.grid.transform)._1.innerElement
          ).Pause()
        );

        // Buttons are cloned in the order of worlds, and idx + 1 makes their numbers 1-based: the
        // world at index 0 is shown as 1.
        worldButtons = worlds.Select((world, idx) => {
          var wb = buttonPrefab.clone(parent: backing.grid.transform);
          wb.gameObject.SetActive(true);
          var init = new WorldButton.Init(wb, world, idx + 1, carMaterialFactory);
          // This subscription is bound to the screen's game object, not to tracker, so Dispose
          // does not end it.
          init.onClick.subscribe(backing.gameObject, _ => {
            analytics.report(
              new AE_WorldSelection(AE_WorldSelection.Button.World, world.binding.worldName.some())
            );
            _worldClick.push(world);
          });
          return init;
        }).ToImmutableArray();
      }

      /// <summary>
      /// The setter refreshes every world button after showing or hiding the banner, so each button
      /// re-evaluates its game objects against the new banner state.
      /// </summary>
      public bool buyAllContentActive {
        get { return buyAllContent.gameObject.activeSelf; }
        set {
          buyAllContent.gameObject.SetActive(value);
          foreach (var button in worldButtons) button.refreshGameObjects();
        }
      }

      /// <summary>
      /// Always false for this screen.
      /// </summary>
      public bool buyAllContentHasPrice => false;

      /// <summary>
      /// Declared after the constructor but assigned in it, once, from the worlds array.
      /// </summary>
      readonly ImmutableArray<WorldButton.Init> worldButtons;

      public override void onEnter() {
        base.onEnter();
        controllerScrollingEnabled.value = true;
        foreach (var button in worldButtons) button.refreshGameObjects();
        foreach (var anim in miniGamesWorldAnimation) anim.Play();
      }

      /// <summary>
      /// The scroll flag and the tween are switched off before the base disable runs.
      /// </summary>
      public override void disable() {
        controllerScrollingEnabled.value = false;
        foreach (var anim in miniGamesWorldAnimation) anim.Pause();
        base.disable();
      }

      public Observable<WorldModel> worldClick => _worldClick;
      public UIClickForwarder buyAllContent => buyAllBanner.clickForwarder;
      public void disableNoAds() => buyAllBanner.disableNoAds();
      /// <summary>
      /// Only disposes tracker, which holds the scroller and its enable subscription.
      /// </summary>
      public void Dispose() => tracker.Dispose();
      public override GameObject gameObject => backing.gameObject;
    }
  }
}
