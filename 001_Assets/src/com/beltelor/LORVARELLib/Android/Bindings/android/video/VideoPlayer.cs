using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.video {
  public interface IVideoPlayer {
    /// <summary>Plays the file of the build's streaming assets full screen; a tap on it opens the URL.</summary>
    void playFromStreamingAssets(string fileName, string clickUrl);
  }

  /// <summary>The maker's full screen video player activity on Android.</summary>
  public static class VideoPlayer {
    public static IVideoPlayer create(Action onPlay, Action onComplete) => new AndroidVideoPlayer(onPlay, onComplete);

    sealed class AndroidVideoPlayer : IVideoPlayer {
      readonly Action onPlay, onComplete;

      public AndroidVideoPlayer(Action onPlay, Action onComplete) {
        this.onPlay = onPlay;
        this.onComplete = onComplete;
      }

      public void playFromStreamingAssets(string fileName, string clickUrl) {
        onPlay();
        using (var player = new AndroidJavaClass("com.beltelor.video.VideoPlayer"))
          player.CallStatic("playFromStreamingAssets", fileName, clickUrl, new Listener(onComplete));
      }
    }

    sealed class Listener : AndroidJavaProxy {
      readonly Action onComplete;

      public Listener(Action onComplete) : base("com.beltelor.video.VideoPlayerListener") { this.onComplete = onComplete; }

      void onVideoComplete() => onComplete();
    }
  }
}
