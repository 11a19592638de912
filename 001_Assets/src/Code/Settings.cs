using com.beltelor.LORVARELLib.Data;

namespace Assets.Code {
  /// <summary>The player's settings of the game, kept across launches.</summary>
  public static class Settings {
    /// <summary>Whether the game reminds the player with notifications; on until the player turns it off.</summary>
    public static readonly PrefVal<bool> localNotificationsEnabled = PrefVal.player.boolean("local-notifications-enabled", true);
    /// <summary>Whether the car is steered by tilting the device instead of with the buttons.</summary>
    public static readonly PrefVal<bool> accelerometerControls = PrefVal.player.boolean("accelerometer-controls", false);
  }
}
