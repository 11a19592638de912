using com.beltelor.ObroVia.utilities.packetzoom;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// The settings of the optional services that the build was made with; None for a service that
  /// the build does not have. This build has none of them.
  /// </summary>
  public static class AppPartCodeGenerated {
    public static readonly Option<PacketZoomBakedData> PacketZoom = F.none<PacketZoomBakedData>();
    public static readonly Option<SweetPricingBakedData> SweetPricing = F.none<SweetPricingBakedData>();
    public static readonly Option<U3dGpsBridgeBakedData> U3dGpsBridge = F.none<U3dGpsBridgeBakedData>();
  }

  /// <summary>The sweet pricing service's key for the app and the id of the build's store there.</summary>
  public struct SweetPricingBakedData {
    public readonly string appKey, storeId;

    public SweetPricingBakedData(string appKey, string storeId) {
      this.appKey = appKey;
      this.storeId = storeId;
    }

    public override string ToString() => $"{nameof(SweetPricingBakedData)}({appKey}, {storeId})";
  }

  /// <summary>When the Google Play Games bridge signs the player in by itself.</summary>
  public struct U3dGpsBridgeBakedData {
    public readonly bool onGpsLaunchTryToSignInAutomatically, firstTimeSignInInteractively;

    public U3dGpsBridgeBakedData(bool onGpsLaunchTryToSignInAutomatically, bool firstTimeSignInInteractively) {
      this.onGpsLaunchTryToSignInAutomatically = onGpsLaunchTryToSignInAutomatically;
      this.firstTimeSignInInteractively = firstTimeSignInInteractively;
    }

    public override string ToString() =>
      $"{nameof(U3dGpsBridgeBakedData)}({onGpsLaunchTryToSignInAutomatically}, {firstTimeSignInInteractively})";
  }
}
