// Stand-in for the Firebase Analytics Unity SDK: events and user properties are accepted and
// dropped, as no Firebase project is reached from here.
namespace Firebase.Analytics {
  public class Parameter {
    public readonly string Name;
    public readonly object Value;

    public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
    public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
    public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
  }

  public static class FirebaseAnalytics {
    public static void LogEvent(string name, params Parameter[] parameters) {}
    public static void SetUserId(string userId) {}
    public static void SetAnalyticsCollectionEnabled(bool enabled) {}
  }
}
