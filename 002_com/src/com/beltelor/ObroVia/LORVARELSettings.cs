using UnityEngine;

namespace com.beltelor.ObroVia {
  /// <summary>The framework's settings of the app it runs in.</summary>
  public static class LORVARELSettings {
    /// <summary>The app's name as the player sees it.</summary>
    public static string appName => Application.productName;
  }
}
