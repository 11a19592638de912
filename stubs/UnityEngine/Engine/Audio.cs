// Stand-in for Unity's audio: AudioClip, AudioSource, AudioListener and (in UnityEngine.Audio) the
// mixer. Nothing is heard: a source plays a clip for the clip's length (in real time, at its pitch)
// and keeps every setting.
using System.Collections.Generic;

namespace UnityEngine {
  public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

  public sealed class AudioClip : Object {
    [SerializeField] int _samples, _channels = 1, _frequency = 44100;

    /// <summary>A blank clip of no length, as missing sound stands.</summary>
    AudioClip() {}

    public int samples => _samples;
    public int channels => _channels;
    public int frequency => _frequency;
    public float length => _frequency > 0 ? (float) _samples / _frequency : 0;
    public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
    public bool LoadAudioData() => true;
    public bool UnloadAudioData() => true;

    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
      new AudioClip { name = name, _samples = lengthSamples, _channels = channels, _frequency = frequency };
  }

  public class AudioBehaviour : Behaviour {}

  public sealed class AudioSource : AudioBehaviour {
    [SerializeField] AudioClip _clip;
    [SerializeField] bool _playOnAwake = true;

    public AudioClip clip { get => _clip; set => _clip = value; }
    public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
    public float volume { get; set; } = 1;
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public float spatialBlend { get; set; }
    public float panStereo { get; set; }
    public int priority { get; set; } = 128;
    public bool ignoreListenerPause { get; set; }
    public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

    bool playing, paused;
    /// <summary>Position in the clip when play last started or paused, and when that was (unscaled time).</summary>
    float startPosition, startedAt;

    void Awake() {
      if (_playOnAwake && _clip) Play();
    }

    float position {
      get {
        if (!playing || !_clip) return 0;
        var p = startPosition + (paused ? 0 : (Time.unscaledTime - startedAt) * Mathf.Abs(pitch));
        var length = _clip.length;
        return loop && length > 0 ? p % length : Mathf.Min(p, length);
      }
    }

    /// <summary>Seconds into the clip.</summary>
    public float time {
      get => position;
      set {
        startPosition = value;
        startedAt = Time.unscaledTime;
      }
    }

    public bool isPlaying =>
      playing && !paused && _clip && isActiveAndEnabled
      && (loop || startPosition + (Time.unscaledTime - startedAt) * Mathf.Abs(pitch) < _clip.length);

    public void Play() {
      playing = true;
      paused = false;
      startPosition = 0;
      startedAt = Time.unscaledTime;
    }

    public void PlayDelayed(float delay) {
      Play();
      startPosition = -delay;
    }

    public void Stop() {
      playing = false;
      paused = false;
    }

    public void Pause() {
      if (!playing || paused) return;
      startPosition = position;
      paused = true;
    }

    public void UnPause() {
      if (!paused) return;
      paused = false;
      startedAt = Time.unscaledTime;
    }

    /// <summary>Sounds alongside the clip being played, and changes nothing here.</summary>
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) {}

    /// <summary>Plays the clip from a new object at that point, which is destroyed when the clip ends.</summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) {
      if (!clip) return;
      var go = new GameObject("One shot audio");
      go.transform.position = position;
      var source = go.AddComponent<AudioSource>();
      source.clip = clip;
      source.volume = volume;
      source.Play();
      Destroy(go, clip.length);
    }
  }

  public sealed class AudioListener : AudioBehaviour {
    public static float volume { get; set; } = 1;
    public static bool pause { get; set; }

    static AudioListener() => PlayerLoop.resetHooks += () => {
      volume = 1;
      pause = false;
    };
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object {
    public AudioMixer audioMixer { get; internal set; }
  }

  /// <summary>The mixer asset is not here, so every parameter set counts as exposed and is kept.</summary>
  public class AudioMixer : Object {
    readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

    public AudioMixerGroup outputAudioMixerGroup { get; set; }

    public bool SetFloat(string name, float value) {
      parameters[name] = value;
      return true;
    }

    public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    public bool ClearFloat(string name) => parameters.Remove(name);
  }
}
