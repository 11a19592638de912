using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;

namespace Assets.Code.Screens.Events {
  /// <summary>
  /// The player clicked the cross promotion on <see cref="screen"/>: one promoted game, or the
  /// button that shows them all.
  /// </summary>
  public sealed class ScreenEventMoreGamesClicked : ScreenEvent {
    public readonly GameUsableScreen screen;
    /// <summary>Some: the game that was clicked; None: the more games button.</summary>
    public readonly Option<XPromoGameData> game;

    public ScreenEventMoreGamesClicked(GameUsableScreen screen, XPromoGameData game) : this(screen, game.some()) {}

    public ScreenEventMoreGamesClicked(GameUsableScreen screen, Option<XPromoGameData> game) {
      this.screen = screen;
      this.game = game;
    }

    public override string ToString() => $"{nameof(ScreenEventMoreGamesClicked)}({screen}, {game})";

    /// <summary>A promoted game and its logo, which completes once it has loaded.</summary>
    public sealed class XPromoGameData {
      public readonly XPromoGridButtonStatefulSettings settings;
      public readonly Future<Texture2D> logo;

      public XPromoGameData(XPromoGridButtonStatefulSettings settings, Future<Texture2D> logo) {
        this.settings = settings;
        this.logo = logo;
      }

      public override string ToString() => $"{nameof(XPromoGameData)}({settings})";
    }
  }
}
