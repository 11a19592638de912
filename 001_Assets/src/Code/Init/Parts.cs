namespace Assets.Code.Init {
  /// <summary>
  /// The optional parts that the build was made with, fixed when the game is built. This build
  /// sells through Google Play, shows its ads through the reliance mediation of the ralletec
  /// partner and asks for the player's consent on the ralletec consent screen.
  /// </summary>
  public static class Parts {
    /// <summary>The ralletec partner: reliance ads and remote values, the single check mark consent.</summary>
    public const bool ralletec = true;
    /// <summary>The maker's own ad networks (LORVAREL ads), with the age and GDPR gates.</summary>
    public const bool obrovia_ads = false;
    /// <summary>The beltarix partner SDK, which shows its own ads.</summary>
    public const bool beltarix = false;
    /// <summary>The beltarix partner SDK with MoPub mediating its ads.</summary>
    public const bool beltarix_with_mopub_mediation = false;
    /// <summary>A build for the Cafe Bazaar store.</summary>
    public const bool cafe_bazaar = false;
    /// <summary>Local notifications through the UTNotifications plugin.</summary>
    public const bool ut_notifications = true;
  }
}
