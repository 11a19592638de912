/*
 * Binds the coloring-book mini-game screen, turning each serialized colorable image into a button
 * that loads that image's coloring scene. Once the scene has loaded, the button pushes a change to
 * a coloring screen onto the event stream. One image index is kept in a player preference, and its
 * button is set up differently from the rest. A flag stops repeated loads until this screen is
 * entered again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.validations;
using Assets.Code.Screens;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class ColoringBookBinding : ScreenBehaviour {
    [SerializeField, NotNull, NonEmpty]
    MiniGameButtonWithColoringScreenRef[] _colorableImages;
    public IEnumerable<MiniGameButtonWithColoringScreenRef> colorableImages => _colorableImages;

    [Serializable]
    public class MiniGameButtonWithColoringScreenRef : MiniGameButtonWithRuntimeSceneRef<ColoringScreenRef> { }

    public class Init : DefaultScreen, GameUsableScreen {
      public override GameObject gameObject => backing.gameObject;
      readonly ColoringBookBinding backing;
      public override Option<IScreenAssociatedScene> associatedScene { get; }
      bool coloringScreenActive;

      public override bool useBackground => false;

      public void Dispose() { }

      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      public Init(
        ColoringBookBinding backing,
        com.beltelor.LORVARELLib.Reactive.IObserver<Screens.Events.ScreenEvent> eventStream,
        RuntimeSceneRef sceneRef, MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn,
        LORVARELAnalytics analytics
      ) : base(Screens.enums.ScreensEnum.MiniGameColoringBook) {
        this.backing = backing;

        // Assumes at least one image, as the NonEmpty attribute on the field requires.
        var colorableImages = backing._colorableImages.ToImmutableArray().toNonEmpty().get;
        associatedScene = new ScreenAssociatedScene(sceneRef).some<IScreenAssociatedScene>();

        // The random index is only the default, used when the preference holds no value yet; with
        // 4 images it is one of 0 to 3.
        var unlockedImageIndex = PrefVal.player.integer(
          "mini-games-unlocked-coloring-image-index",
          Rng.now.nextIntInRange(colorableImages.a.indexRange())
        );

        for (var i = 0; i < colorableImages.a.Length; i++) {
          // Each iteration declares its own image, so each run closure captures its own image and
          // scene ref.
          var image = colorableImages.a[i];
          setupButtonFn(
            image.button, true.constRx(),
            image.button.gameObject.asDisposableTracker(),
            unlockedImageIndex.value != i,
            analyticsScreenName: this.analyticsScreenName(),
            run: () => {
              // Blocks a second load while one is already under way or has already led to the
              // screen change; onEnter clears the flag.
              if (coloringScreenActive) return;
              coloringScreenActive = true;
              var loading = image.sceneRef.load();
              // The screen change is pushed only after loading completes, using the loaded
              // binding.
              loading.onComplete(binding => 
                eventStream.push(
                  new Screens.Events.ScreenEventChangeToScreen(
                    new ColoringScreenBinding.Init(binding, image.sceneRef, analytics)
                  )
                )
              );
            }
          );
        }
      }

      public override void onEnter() {
        // Clearing the flag on entry lets the buttons work again after returning from a coloring
        // screen.
        base.onEnter();
        coloringScreenActive = false;
      }
    }
  }
}
