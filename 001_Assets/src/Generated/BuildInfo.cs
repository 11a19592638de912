namespace Assets.Generated {
  /// <summary>The CI job that made the build, written by it; empty in a build made by hand.</summary>
  public static class BuildInfo {
    public const string
      CI_BUILD_REF = "",
      CI_BUILD_REF_NAME = "",
      CI_BUILD_ID = "",
      CI_PIPELINE_ID = "",
      CI_BUILD_NAME = "",
      CI_JOB_ID = "",
      BUILD_DATE = "";
  }

  /// <summary>The texture size that sprite atlases were packed at when the build overrode it.</summary>
  public static class SpritePackerBuildSettings {
    public const string textureOverride = "";
  }
}
