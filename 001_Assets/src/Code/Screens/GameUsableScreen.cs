using System;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Screens {
  /// <summary>A screen that the game's screen controller shows; it is disposed once back will not return to it.</summary>
  public interface GameUsableScreen : IScreen<ScreensEnum>, IDisposable {
    /// <summary>Some when the screen shows the coins view.</summary>
    Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }
  }
}
