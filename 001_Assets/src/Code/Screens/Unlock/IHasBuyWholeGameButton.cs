using com.beltelor.LORVARELLib.Components;

namespace Assets.Code.Screens.Unlock {
  /// <summary>A screen with the button that buys all of the game's content.</summary>
  public interface IHasBuyWholeGameButton {
    UIClickForwarder buyAllContent { get; }
    /// <summary>Whether the button is shown.</summary>
    bool buyAllContentActive { get; set; }
    /// <summary>Whether the button shows the purchase's price.</summary>
    bool buyAllContentHasPrice { get; }
  }
}
