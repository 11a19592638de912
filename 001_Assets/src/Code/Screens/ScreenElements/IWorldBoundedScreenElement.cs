using Assets.Code.Models;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>A part of a screen built for one world, set up for that world once.</summary>
  public interface IWorldBoundedScreenElement {
    void init(WorldModel world);
  }
}
