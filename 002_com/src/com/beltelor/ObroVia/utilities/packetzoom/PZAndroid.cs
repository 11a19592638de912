/*
 * Calls a Java client class statically through Unity's Android bridge to enable it, initialise it
 * with an app id and key, or raise its log level; each method returns immediately on any other
 * platform.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.utilities.packetzoom
{

  public class PZAndroid
  {
    public static void SetEnabled(bool enabled)
    {
      if (Application.platform != RuntimePlatform.Android) return;
      var packetZoomClient = new AndroidJavaClass("com.packetzoom.speed.PacketZoomClient");
      packetZoomClient.CallStatic("setEnabled", enabled);
    }

    public static void Init(string appId, string apiKey)
    {
      if (Application.platform != RuntimePlatform.Android) return;
      // Init needs the current Android activity as its context, read from UnityPlayer's static
      // field.
      var context = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
      var packetZoomClient = new AndroidJavaClass("com.packetzoom.speed.PacketZoomClient");
      packetZoomClient.CallStatic("init", context, appId, apiKey);
    }

    public static void EnableDebugLogs()
    {
      if (Application.platform != RuntimePlatform.Android) return;
      // The log level is passed as a Java object read from a static field, not as a number.
      var PZ_DEBUG1 = new AndroidJavaClass("com.packetzoom.speed.PZLogLevel").GetStatic<AndroidJavaObject>("pzlogDEBUG1");
      
      var packetZoomClient = new AndroidJavaClass("com.packetzoom.speed.PacketZoomClient");
      packetZoomClient.CallStatic("setLogLevel", PZ_DEBUG1);
    }
  }

}
