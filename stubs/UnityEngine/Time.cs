// Stand-in for Unity's Time. The player loop (PlayerLoop.cs) advances it by a fixed step a frame.
namespace UnityEngine {
  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float unscaledTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
    public static float timeSinceLevelLoad { get; internal set; }
    public static float fixedDeltaTime { get; set; } = PlayerLoop.frameStep;
    /// <summary>
    /// This is the same as time here; Unity's fixedTime advances in fixedDeltaTime steps.
    /// </summary>
    public static float fixedTime => time;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; internal set; }
    /// <summary>
    /// This returns deltaTime unchanged; Unity smooths it over recent frames.
    /// </summary>
    public static float smoothDeltaTime => deltaTime;
  }

  public static class Application {
    public static int targetFrameRate { get; set; } = -1;
    public static bool isPlaying => true;
    public static bool isEditor => false;
    public static bool isMobilePlatform => true;
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static string version { get; set; } = "1.0";
    public static string identifier { get; set; } = "com.kids.cars";
    public static string productName { get; set; } = "Kids Cars";
    public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
    public static SystemLanguage systemLanguage => SystemLanguage.English;
    public static bool runInBackground { get; set; }
    /// <summary>The machine's network: only the config server's stand-in answers on it (WWW reaches no host).</summary>
    public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    public static event System.Action<string, string, LogType> logMessageReceived {
      add => Debug.logMessageReceived += value;
      remove => Debug.logMessageReceived -= value;
    }
    public static void OpenURL(string url) => Debug.Log($"[Application] Open URL: {url}");
    public static void Quit() => PlayerLoop.quitRequested = true;
  }

  public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }
  public enum SystemLanguage { English, Lithuanian, German, French, Spanish, Unknown }
}
