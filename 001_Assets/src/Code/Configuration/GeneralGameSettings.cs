using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Configuration {
  public sealed class GeneralGameSettings {
    public readonly bool tournamentActive;
    /// <summary>The screens that show a banner ad.</summary>
    public readonly ImmutableHashSet<ScreensEnum> showBannerScreens;
    /// <summary>The screens that may show an offerwall, with the networks held back on each.</summary>
    public readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens;
    public readonly bool giveFreeCoinsAfterRewardedAd, revivesActive;
    /// <summary>Reload the banner each time it is shown rather than keep the loaded one.</summary>
    public readonly bool alwaysRefreshBanner;

    public GeneralGameSettings(
      bool tournamentActive, ImmutableHashSet<ScreensEnum> showBannerScreens,
      Dictionary<ScreensEnum, ShowOfferwallScreenOpts> showOfferwallScreens,
      bool giveFreeCoinsAfterRewardedAd, bool revivesActive, bool alwaysRefreshBanner = false
    ) {
      this.tournamentActive = tournamentActive;
      this.showBannerScreens = showBannerScreens;
      this.showOfferwallScreens = showOfferwallScreens;
      this.giveFreeCoinsAfterRewardedAd = giveFreeCoinsAfterRewardedAd;
      this.revivesActive = revivesActive;
      this.alwaysRefreshBanner = alwaysRefreshBanner;
    }

    public override string ToString() =>
      $"{nameof(GeneralGameSettings)}(" +
      $"{nameof(tournamentActive)}: {tournamentActive}, " +
      $"{nameof(showBannerScreens)}: [{string.Join(", ", showBannerScreens)}], " +
      $"{nameof(showOfferwallScreens)}: [{string.Join(", ", showOfferwallScreens)}], " +
      $"{nameof(giveFreeCoinsAfterRewardedAd)}: {giveFreeCoinsAfterRewardedAd}, " +
      $"{nameof(revivesActive)}: {revivesActive}, {nameof(alwaysRefreshBanner)}: {alwaysRefreshBanner})";
  }
}
