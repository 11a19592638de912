using System;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// A sound effect: one of its clips, picked at random on each play, at its volume.
  /// </summary>
  [CreateAssetMenu(menuName = "Sounds/Sound info")]
  public class SoundInfo : ScriptableObject {
    [SerializeField, NotNull] AudioClip[] _clips = new AudioClip[0];
    [SerializeField, Range(0, 1)] float _volume = 1;
    [SerializeField] AudioMixerGroup _mixerGroup;

    /// <summary>Seconds of its longest clip, 0 with none.</summary>
    public float maxAudioClipLength => _clips.Where(c => c).Select(c => c.length).DefaultIfEmpty(0).Max();

    Option<AudioClip> randomClip =>
      _clips.Length == 0 ? F.none<AudioClip>() : _clips[Random.Range(0, _clips.Length)].some();

    /// <summary>
    /// Silent while sounds are off; a delay above 0 plays it that many seconds later.
    /// </summary>
    public void play(float volumeMultiplier = 1, float delay = 0) {
      if (delay > 0) {
        ASync.WithDelay(delay, () => play(volumeMultiplier));
        return;
      }
      if (!AudioSettings.soundsEnabled.value) return;
      foreach (var clip in randomClip) {
        if (!clip) return;
        var source = SoundEffects.source;
        source.outputAudioMixerGroup = _mixerGroup;
        source.PlayOneShot(clip, _volume * volumeMultiplier);
      }
    }
  }

  [Serializable]
  public class SoundInfoOption : UnityOption<SoundInfo> {}

  public static class SoundInfoExts {
    /// <summary>Plays the sound when one is assigned; an unassigned (or destroyed) one is skipped.</summary>
    public static void playIfSet(this SoundInfo sound, float volumeMultiplier = 1) {
      if (sound) sound.play(volumeMultiplier);
    }

    public static void playIfSet(this Option<SoundInfo> sound, float volumeMultiplier = 1) {
      foreach (var s in sound) s.playIfSet(volumeMultiplier);
    }
  }

  /// <summary>The audio source that sound effects play through, made on first use.</summary>
  static class SoundEffects {
    static AudioSource _source;

    public static AudioSource source {
      get {
        if (!_source) {
          var go = new GameObject("Sound effects");
          UnityEngine.Object.DontDestroyOnLoad(go);
          _source = go.AddComponent<AudioSource>();
          _source.playOnAwake = false;
        }
        return _source;
      }
    }
  }
}
