using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.beltarix {
  /// <summary>
  /// Whether the permissions that the ads need are granted, and a switch in the debug console that
  /// makes the permission question come every time, for testing it.
  /// </summary>
  public static class BeltarixPermissionsTester {
    public static readonly ImmutableArray<string> permissions = ImmutableArray.Create(
      "android.permission.ACCESS_FINE_LOCATION",
      "android.permission.WRITE_EXTERNAL_STORAGE",
      "android.permission.RECORD_AUDIO"
    );

    static readonly PrefVal<bool> alwaysAsk = PrefVal.player.boolean("beltarix-permissions-always-ask", false);

    static BeltarixPermissionsTester() {
      DConsole.instance.onShow += dc =>
        dc.registrarFor(nameof(BeltarixPermissionsTester)).registerToggle("always ask", alwaysAsk);
    }

    public static bool needsPermissionQuestion() => alwaysAsk.value;

    public static bool hasAllPermissions() => permissions.All(NSDKMoPub.Util.hasPermissionGranted);
  }
}
