namespace com.beltelor.ObroVia.Vendor {
  /// <summary>Sentry: the error-report service that logged errors are sent to.</summary>
  public static class SentryAPI {
    /// <summary>
    /// What goes to Sentry with every error besides its log entry; a platform bridge makes its
    /// error handler from it.
    /// </summary>
    public struct SendOnErrorData {}
  }
}
