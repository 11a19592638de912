namespace com.beltelor.LORVARELLib.Platform {
  /// <summary>What the device knows about the apps installed on it.</summary>
  public interface IPlatformPackageManager {
    bool hasAppInstalled(string bundleIdentifier);
  }

  public static class PlatformPackageManager {
    /// <summary>
    /// The package manager of the platform the game runs on. Only Android lets a game ask for
    /// other apps; elsewhere no app counts as installed.
    /// </summary>
    public static readonly IPlatformPackageManager packageManager = new NoOpPackageManager();

    sealed class NoOpPackageManager : IPlatformPackageManager {
      public bool hasAppInstalled(string bundleIdentifier) => false;
    }
  }
}
