namespace Assets.Code.Utils {
  /// <summary>
  /// The shortcuts of the testers' builds, made with the TESTING_SHORTCUTS define: their analytics go
  /// only to the log, not to the services.
  /// </summary>
  public static class TestingShortcuts {
    public const bool enabled =
#if TESTING_SHORTCUTS
      true;
#else
      false;
#endif

    /// <summary>Whether the play UI shows; testers hide it to see the level alone, and a pause shows it again.</summary>
    public static bool playUiEnabled = true;
  }
}
