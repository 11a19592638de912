// Stand-in for Unity's Analytics service (events are accepted and dropped) and for
// UnityEngine.Assertions (a failed assertion throws, as in a development build).
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics {
  public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2 }

  public static class Analytics {
    public static bool enabled { get; set; } = true;

    public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

    /// <summary>
    /// eventData is never read, and the result depends only on enabled, so NotInitialized is never
    /// returned, unlike Unity before its analytics service has started.
    /// </summary>
    public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
      enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
  }
}

namespace UnityEngine.Assertions {
  public class AssertionException : Exception {
    public AssertionException(string message, string userMessage) : base(userMessage == null ? message : $"{userMessage}\n{message}") {}
  }

  public static class Assert {
    static void check(bool ok, string what, string message) {
      if (!ok) throw new AssertionException($"Assertion failure. {what}", message);
    }

    public static void IsTrue(bool condition, string message = null) => check(condition, "Value was False", message);
    public static void IsFalse(bool condition, string message = null) => check(!condition, "Value was True", message);

    public static void IsNull(object value, string message = null) =>
      check(value is Object o ? !o : value == null, $"Value was not Null: {value}", message);

    public static void IsNotNull(object value, string message = null) =>
      check(value is Object o ? (bool) o : value != null, "Value was Null", message);

    public static void AreEqual<T>(T expected, T actual, string message = null) =>
      check(EqualityComparer<T>.Default.Equals(expected, actual), $"Values are not equal. Expected: {expected} == {actual}", message);

    public static void AreNotEqual<T>(T expected, T actual, string message = null) =>
      check(!EqualityComparer<T>.Default.Equals(expected, actual), $"Values are equal. Expected: {expected} != {actual}", message);
  }
}
