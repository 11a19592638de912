namespace unity_setting_handles {
  /// <summary>The sorting layers of the project's settings, by their ids.</summary>
  public enum SortingLayers {
    Default = 0,
    Background = 1,
    Car = 2,
    Foreground = 3
  }

  /// <summary>The tags of the project's settings.</summary>
  public static class Tags {
    public const string Targetable = "Targetable";
  }
}
