using System;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>The Android activity that Unity's player runs the game in.</summary>
  public static class AndroidActivity {
    /// <summary>The current activity; null where there is no Java VM.</summary>
    public static readonly AndroidJavaObject activity =
      new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

    /// <summary>
    /// Runs act on Android's UI thread. Without an activity there is no UI thread apart from
    /// Unity's, so act runs on Unity's main thread.
    /// </summary>
    public static void runOnUI(Act act) {
      if (activity != null) activity.Call("runOnUiThread", new Runnable(act));
      else ASync.OnMainThread(act);
    }

    /// <summary>A java.lang.Runnable that runs the action.</summary>
    sealed class Runnable : JavaProxy {
      readonly Act act;

      public Runnable(Act act) : base("java.lang.Runnable") { this.act = act; }

      public void run() => act();
    }
  }
}
