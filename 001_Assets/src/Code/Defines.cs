namespace Assets.Code {
  /// <summary>The build's scripting define symbols, fixed when the game is compiled.</summary>
  public static class Defines {
    public const bool ALL_CONTENT_UNLOCKED =
#if ALL_CONTENT_UNLOCKED
      true;
#else
      false;
#endif

    public const bool ALL_WORLDS_UNLOCKED =
#if ALL_WORLDS_UNLOCKED
      true;
#else
      false;
#endif

    public const bool PRO =
#if PRO
      true;
#else
      false;
#endif

    public const bool DIRECTED_AT_KIDS =
#if DIRECTED_AT_KIDS
      true;
#else
      false;
#endif

    public const bool FREE_TIME =
#if FREE_TIME
      true;
#else
      false;
#endif
  }
}
