using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>The platforms that the game's builds tell apart.</summary>
  public enum AppTargetPlatform { Android, Other }

  public static class AppUtils {
    /// <summary>The platform that the running build was made for.</summary>
    public static AppTargetPlatform targetPlatform =>
      Application.platform == RuntimePlatform.Android ? AppTargetPlatform.Android : AppTargetPlatform.Other;
  }
}
