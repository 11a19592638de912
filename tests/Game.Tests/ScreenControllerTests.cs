/*
 * Checks ScreenController's history. Each pushed ScreenEventChangeToScreen shows a screen and
 * hides the one before it. Each back event is offered to the current screen first; if the screen
 * does not take it, the controller returns to the last screen recorded in history. Stub screens
 * decide for themselves whether they take back and whether they are recorded, and they mark when
 * they are disposed, so each case can check which screens were let go.
 */
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests {
  public class ScreenControllerTests {
    public ScreenControllerTests() => PlayerLoop.reset();

    /// <summary>A screen that says whether it takes the back button and whether it wants to be returned to.</summary>
    sealed class Screen : DefaultScreen, GameUsableScreen {
      /// <summary>
      /// takesBack and returnable are the answers to handleBack and recordInHistory. disposed turns
      /// true when the controller disposes the screen.
      /// </summary>
      public bool takesBack, returnable = true, disposed;

      /// <summary>
      /// Starts hidden, so any visibility change comes from the controller.
      /// </summary>
      public Screen(ScreensEnum type) : base(type, new GameObject(type.ToString())) => gameObject.SetActive(false);

      public override bool handleBack() => takesBack;
      public override bool recordInHistory(IScreen<ScreensEnum> newScreen) => returnable;
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none<IScreenWithCoinsView>();
      public void Dispose() => disposed = true;
    }

    /// <summary>
    /// Event stream shared by the controller and every screen built in a case, including
    /// SettingsScreen's close button.
    /// </summary>
    readonly Subject<ScreenEvent> events = new Subject<ScreenEvent>();

    ScreenController controller(GameUsableScreen initial) =>
      new ScreenController(LORVARELAnalytics.noOp, initial, events);

    void show(GameUsableScreen screen) => events.push(new ScreenEventChangeToScreen(screen));
    void back() => events.push(ScreenEventBackClicked.default_);

    [Fact]
    public void theSettingsScreenOpensOverTheStartScreenAndItsCloseButtonGoesBack() {
      var start = new Screen(ScreensEnum.Start);
      var screens = controller(start);
      var settings = new SettingsScreen.Init(
        Placeholders.create<SettingsScreen>("settings"), F.none<ITLPIAB>(), LORVARELAnalytics.noOp, events
      );
      show(settings);
      Assert.Same(settings, screens.currentScreen.value);
      Assert.True(settings.gameObject.activeSelf);
      Assert.False(start.gameObject.activeSelf);

      // Close pushes onto the shared events, which brings back start and hides settings.
      Pointer.click(settings.gameObject.transform.Find("close").gameObject);
      Assert.Same(start, screens.currentScreen.value);
      Assert.True(start.gameObject.activeSelf);
      Assert.False(settings.gameObject.activeSelf);
    }

    [Fact]
    public void backIsTakenByTheScreenFirstThenReturnsThroughTheHistory() {
      var start = new Screen(ScreensEnum.Start);
      var worlds = new Screen(ScreensEnum.WorldSelect);
      var shop = new Screen(ScreensEnum.Shop) { takesBack = true };
      var screens = controller(start);
      show(worlds);
      show(shop);
      // The shop takes the first back and stays. Once it refuses, back goes to worlds and disposes
      // the shop. At start, with the history empty, back keeps start.
      back();
      Assert.Same(shop, screens.currentScreen.value);

      shop.takesBack = false;
      back();
      Assert.Same(worlds, screens.currentScreen.value);
      Assert.True(shop.disposed);
      back();
      Assert.Same(start, screens.currentScreen.value);
      back();
      Assert.Same(start, screens.currentScreen.value);
    }

    [Fact]
    public void aScreenThatIsNotReturnedToIsSkippedAndShowingAnEarlierScreenDropsTheLaterOnes() {
      var start = new Screen(ScreensEnum.Start);
      var loading = new Screen(ScreensEnum.DailyReward) { returnable = false };
      var worlds = new Screen(ScreensEnum.WorldSelect);
      var shop = new Screen(ScreensEnum.Shop);
      var screens = controller(start);
      // loading is not recorded, so back from worlds skips it and goes to start, and loading has
      // been disposed.
      show(loading);
      show(worlds);
      back();
      Assert.Same(start, screens.currentScreen.value);
      Assert.True(loading.disposed);

      show(worlds);
      show(shop);
      // Showing start again drops worlds and shop from the history and disposes them, so back
      // stays on start.
      show(start);
      Assert.True(worlds.disposed);
      Assert.True(shop.disposed);
      back();
      Assert.Same(start, screens.currentScreen.value);
    }
  }
}
