/*
 * Sends an event to Flurry's Android SDK through JNI: the parameters are copied into a new
 * java.util.HashMap, which is passed with the event name to the Java class's static logEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android {
  public interface IFlurryAgent {
    void logEvent(string eventName, IDictionary<string, string> parameters);
  }

  /// <summary>Binds the Flurry Android SDK's com.flurry.android.FlurryAgent through JNI.</summary>
  public sealed class FlurryAgent : IFlurryAgent {
    readonly AndroidJavaClass klass = new AndroidJavaClass("com.flurry.android.FlurryAgent");

    public void logEvent(string eventName, IDictionary<string, string> parameters) {
      var map = new AndroidJavaObject("java.util.HashMap");
      // The value that put returns, the key's earlier mapping, is ignored, and a null parameters
      // dictionary throws here before anything is sent.
      foreach (var kv in parameters) map.Call<AndroidJavaObject>("put", kv.Key, kv.Value);
      klass.CallStatic<AndroidJavaObject>("logEvent", eventName, map);
    }
  }
}
