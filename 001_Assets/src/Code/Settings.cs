using com.beltelor.LORVARELLib.Data;

namespace Assets.Code {
  /// <summary>The player's choices in the settings, kept between launches.</summary>
  public static class Settings {
    /// <summary>The car is steered by tilting the device instead of by the buttons on the screen.</summary>
    public static readonly PrefVal<bool> accelerometerControls = PrefVal.player.boolean("accelerometer-controls", false);
  }
}
