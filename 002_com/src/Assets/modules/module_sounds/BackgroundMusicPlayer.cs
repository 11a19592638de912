using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Loops the background music on one audio source, muted while the player has music off. It
  /// starts with the default clip.
  /// </summary>
  public class BackgroundMusicPlayer {
    readonly AudioClip defaultClip;
    readonly float defaultVolume;
    readonly AudioSource source;

    public BackgroundMusicPlayer(AudioClip defaultClip, float defaultVolume, AudioSource source) {
      this.defaultClip = defaultClip;
      this.defaultVolume = defaultVolume;
      this.source = source;
      source.loop = true;
      AudioSettings.musicEnabled.subscribe(
        NeverDisposeDisposableTracker.instance, enabled => { if (source) source.mute = !enabled; }
      );
      playDefault();
    }

    public AudioClip currentClip => source.clip;

    /// <summary>The clip that is already playing goes on from where it is; only its volume changes.</summary>
    public void play(AudioClip clip, float volume) {
      source.volume = volume;
      if (source.clip == clip && source.isPlaying) return;
      source.clip = clip;
      source.Play();
    }

    public void playDefault() => play(defaultClip, defaultVolume);
  }
}
