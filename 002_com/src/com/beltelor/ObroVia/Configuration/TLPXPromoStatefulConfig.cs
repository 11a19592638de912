using System.Collections.Immutable;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>The cross promotion as this device sees it: the games left to show, with what the device knows of each.</summary>
  public sealed class TLPXPromoStatefulConfig {
    public readonly ImmutableArray<XPromoGridButtonStatefulSettings> apps;
    public readonly XPromoSharedSettings shared;

    public TLPXPromoStatefulConfig(ImmutableArray<XPromoGridButtonStatefulSettings> apps, XPromoSharedSettings shared) {
      this.apps = apps;
      this.shared = shared;
    }

    public override string ToString() => $"{nameof(TLPXPromoStatefulConfig)}(apps: {apps.Length}, {shared})";
  }

  /// <summary>A promoted game, with whether it is on this device.</summary>
  public sealed class XPromoGridButtonStatefulSettings {
    public readonly XPromoGridButtonSettings gridButtonSettings;
    /// <summary>The promotion was loaded for the first time on this device when these settings were made.</summary>
    public readonly bool firstXPromoInit;
    public readonly bool isInstalled;

    public XPromoGridButtonStatefulSettings(
      XPromoGridButtonSettings gridButtonSettings, bool firstXPromoInit, bool isInstalled
    ) {
      this.gridButtonSettings = gridButtonSettings;
      this.firstXPromoInit = firstXPromoInit;
      this.isInstalled = isInstalled;
    }

    public override string ToString() =>
      $"{nameof(XPromoGridButtonStatefulSettings)}({gridButtonSettings}, installed: {isInstalled})";
  }
}
