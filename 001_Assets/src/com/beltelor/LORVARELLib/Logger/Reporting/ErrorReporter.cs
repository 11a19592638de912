namespace com.beltelor.LORVARELLib.Logger.Reporting {
  public static class ErrorReporter {
    /// <summary>Takes an error that was logged, to send it to an error reporting service.</summary>
    public delegate void OnError(LogEntry entry);
  }
}
