using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.android.os {
  /// <summary>android.os.Build: what the device runs.</summary>
  public static class Build {
    /// <summary>android.os.Build.VERSION: the device's Android version.</summary>
    public static class Version {
      /// <summary>The device's API level; 0 where there is no Java VM.</summary>
      static readonly int sdkInt = new AndroidJavaClass("android.os.Build$VERSION").GetStatic<int>("SDK_INT");

      /// <summary>Android 6.0 (API level 23) or later, which asks for dangerous permissions while the app runs.</summary>
      public static bool marshmallowOrHigher => sdkInt >= 23;
    }
  }
}
