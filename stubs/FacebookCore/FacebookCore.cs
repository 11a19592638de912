// Stand-in for the Facebook Core SDK (app events): the app's activation and its events are accepted
// and dropped, nothing reaches Facebook.
namespace Facebook.Unity {
  public static class FB {
    public static bool IsInitialized { get; private set; }
    public static bool LimitAppEventUsage { get; set; }
    public static bool DebugEnabled { get; set; }

    public static void Init() { IsInitialized = true; }
    public static void ActivateApp() {}
    public static void LogAppEvent(string name, float? valueToSum = null) {}
  }
}
