using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.os {
  /// <summary>Android's android.os.Build: what the device runs.</summary>
  public static class Build {
    public static class Version {
      const int MARSHMALLOW = 23;

      /// <summary>The device's Android API level; 0 where there is no Android.</summary>
      public static int SDK_INT {
        get {
          if (Application.platform != RuntimePlatform.Android) return 0;
          using (var version = new AndroidJavaClass("android.os.Build$VERSION")) return version.GetStatic<int>("SDK_INT");
        }
      }

      /// <summary>Android 6 or later, which asks for permissions while the app runs.</summary>
      public static bool marshmallowOrHigher => SDK_INT >= MARSHMALLOW;
    }
  }
}
