/*
 * Adapts the generic screen controller to the game's screens. Each screen view is reported to
 * analytics under the screen's analytics name. It also passes the generated build info's empty
 * scene, the shared event stream, ModalDialog.handleBack and the optional back-click filter and
 * log to the base.
 */
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens
{
  public class ScreenController : modules.screen_controller.ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum>
  {
    public ScreenController(
      LORVARELAnalytics analytics, GameUsableScreen initialScreen, Subject<ScreenEvent> eventStream,
      IgnoreBackClicks ignoreBackPresses = null, ILog log = null
    ) : base(
      screen => analytics.report(new AE_ScreenView(screen.analyticsScreenName())),
      initialScreen, GeneratedBuildInfo.emptyScene, eventStream, ModalDialog.handleBack, ignoreBackPresses, log
    ) {}
  }
}
