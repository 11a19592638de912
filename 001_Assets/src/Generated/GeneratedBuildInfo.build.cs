using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

public static partial class GeneratedBuildInfo {
  public const bool buildTargetAndroid = true;
  /// <summary>The store that the build sells through; None for a build without purchases.</summary>
  public static readonly Option<IAP.Store> iapStore = F.some<IAP.Store>(IAP.GooglePlayStore.instance);
  /// <summary>
  /// The game's public key in the store, which the store's answers are checked with; the store's
  /// release pipeline writes it, a build made outside it has none.
  /// </summary>
  public static readonly Option<string> iapStorePublicKey = F.none<string>();
  /// <summary>The variant of the game when one build setting makes several, like "kidsplace".</summary>
  public static readonly Option<string> gameVariantName = F.none<string>();
  /// <summary>Where a test build sends its Crunchy analytics, when it sends them elsewhere.</summary>
  public static readonly Option<string> customCrunchyUrl = F.none<string>();
  public static string bundleIdentifier => Application.identifier;
}
