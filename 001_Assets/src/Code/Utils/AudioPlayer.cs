using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>The audio source of the main scene that the game's short sounds play through.</summary>
  public sealed class AudioPlayer {
    public static Option<AudioPlayer> instance { get; private set; } = F.none<AudioPlayer>();

    public readonly AudioSource source;

    public AudioPlayer(AudioSource source) { this.source = source; }

    public static void init(AudioPlayer player) => instance = player.some();

    /// <summary>Plays the clip once, while sounds are on.</summary>
    public static void play(AudioClip clip) {
      if (!clip || !Assets.modules.module_sounds.AudioSettings.soundsEnabled.value) return;
      foreach (var player in instance) player.source.PlayOneShot(clip);
    }

    public override string ToString() => $"{nameof(AudioPlayer)}({source})";
  }
}
