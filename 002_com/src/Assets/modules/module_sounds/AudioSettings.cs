using com.beltelor.LORVARELLib.Data;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// The player's sound and music switches, kept in the player's preferences.
  /// </summary>
  public static class AudioSettings {
    public static readonly PrefVal<bool> soundsEnabled = PrefVal.player.boolean("sounds-enabled", true);
    public static readonly PrefVal<bool> musicEnabled = PrefVal.player.boolean("music-enabled", true);
  }
}
