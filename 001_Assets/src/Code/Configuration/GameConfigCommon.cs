/*
 * Gathers the settings shared by every flavor into one immutable object whose constructor takes
 * every part. It also offers screensParser, which turns a config string into a ScreensEnum. The
 * parser checks the string against Enum.GetNames before calling Enum.Parse. An unknown or wrongly
 * cased name therefore yields None instead of an exception. A numeric string such as "3" is also
 * rejected, though Enum.Parse alone would accept it.
 */
using System;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace Assets.Code.Configuration {
  /// <summary>The settings that every game of the framework has, whatever its flavor.</summary>
  public sealed class GameConfigCommon {
    /// <summary>
    /// The constructor stores the references it is given, so these nested settings objects are
    /// shared with whoever built them.
    /// </summary>
    public readonly RateUsData rateUs;
    public readonly SubscriptionData subscription;
    public readonly GeneralGameSettings general;
    public readonly InitGameSettings init;
    public readonly int targetFps;
    public readonly AnalyticsData analyticsData;
    public readonly bool datalytics, piracy_check_alert_active, congrats_skip_active;
    /// <summary>None leaves the choice to the game's data.</summary>
    public readonly Option<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> unlockNextWorldUponFinishingLastLevelOfCurrentWorld;
    /// <summary>
    /// None leaves the layout of the world select screen to the game.
    /// </summary>
    public readonly Option<WorldsDisplayMode> worldsDisplayMode;

    public GameConfigCommon(
      RateUsData rateUs, SubscriptionData subscription, GeneralGameSettings generalGameSettings,
      InitGameSettings initGameSettings, int targetFps, AnalyticsData analyticsData, bool datalytics,
      bool piracy_check_alert_active, bool congrats_skip_active,
      Option<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> unlockNextWorldUponFinishingLastLevelOfCurrentWorld,
      Option<WorldsDisplayMode> worldsDisplayMode
    ) {
      this.rateUs = rateUs;
      this.subscription = subscription;
      // The parameters generalGameSettings and initGameSettings land in the shorter-named fields
      // general and init.
      general = generalGameSettings;
      init = initGameSettings;
      this.targetFps = targetFps;
      this.analyticsData = analyticsData;
      this.datalytics = datalytics;
      this.piracy_check_alert_active = piracy_check_alert_active;
      this.congrats_skip_active = congrats_skip_active;
      this.unlockNextWorldUponFinishingLastLevelOfCurrentWorld = unlockNextWorldUponFinishingLastLevelOfCurrentWorld;
      this.worldsDisplayMode = worldsDisplayMode;
    }

    /// <summary>A screen by its name in <see cref="ScreensEnum"/>, e.g. "CarSelect"; case matters.</summary>
    public static readonly Parser<object, ScreensEnum> screensParser = stringParser.flatMap((path, s) =>
      Array.IndexOf(Enum.GetNames(typeof(ScreensEnum)), s) >= 0
        ? ((ScreensEnum) Enum.Parse(typeof(ScreensEnum), s)).some()
        : F.none<ScreensEnum>()
    );

    /// <summary>
    /// Prints nested objects through their own ToString, and the two Option fields as each Option
    /// prints itself.
    /// </summary>
    public override string ToString() =>
      $"{nameof(GameConfigCommon)}(" +
      $"{nameof(rateUs)}: {rateUs}, {nameof(subscription)}: {subscription}, {nameof(general)}: {general}, " +
      $"{nameof(init)}: {init}, {nameof(targetFps)}: {targetFps}, {nameof(analyticsData)}: {analyticsData}, " +
      $"{nameof(datalytics)}: {datalytics}, {nameof(piracy_check_alert_active)}: {piracy_check_alert_active}, " +
      $"{nameof(congrats_skip_active)}: {congrats_skip_active}, " +
      $"{nameof(unlockNextWorldUponFinishingLastLevelOfCurrentWorld)}: {unlockNextWorldUponFinishingLastLevelOfCurrentWorld}, " +
      $"{nameof(worldsDisplayMode)}: {worldsDisplayMode})";
  }
}
