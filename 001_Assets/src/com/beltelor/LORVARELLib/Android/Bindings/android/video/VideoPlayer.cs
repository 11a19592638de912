using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.video {
  /// <summary>Plays a video over the whole screen, above the game.</summary>
  public interface IVideoPlayer {
    /// <summary>Plays the named file of the streaming assets; a tap on the video opens clickUrl.</summary>
    void playFromStreamingAssets(string fileName, Url clickUrl);
  }

  public static class VideoPlayer {
    /// <summary>onPlay runs when the video starts and onComplete when it has played to its end, both on Unity's main thread.</summary>
    public static IVideoPlayer create(Act onPlay, Act onComplete) => new AndroidVideoPlayer(onPlay, onComplete);

    /// <summary>The library's Java video player, which plays in its own activity and calls back through a listener.</summary>
    sealed class AndroidVideoPlayer : IVideoPlayer {
      readonly AndroidJavaObject player;

      public AndroidVideoPlayer(Act onPlay, Act onComplete) {
        player = new AndroidJavaObject(
          "com.beltelor.lorvarellib.video.VideoPlayer", AndroidActivity.activity, new Listener(onPlay, onComplete)
        );
      }

      public void playFromStreamingAssets(string fileName, Url clickUrl) =>
        player.Call("playFromStreamingAssets", fileName, clickUrl.url);
    }

    sealed class Listener : JavaProxy {
      readonly Act _onPlay, _onComplete;

      public Listener(Act onPlay, Act onComplete) : base("com.beltelor.lorvarellib.video.VideoPlayerListener") {
        _onPlay = onPlay;
        _onComplete = onComplete;
      }

      public void onPlay() => ASync.OnMainThread(_onPlay);
      public void onComplete() => ASync.OnMainThread(_onComplete);
    }
  }
}
