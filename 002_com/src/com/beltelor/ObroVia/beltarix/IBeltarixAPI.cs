/*
 * Declares an interface exposing mediation and offer-wall objects, plus cross-promo, rating and
 * permission-request calls.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.beltarix {
  public interface IBeltarixAPI {
    IBeltarixMediation mediation { get; }
    IBeltarixOfferWall offerWall { get; }
    bool isCrossPromoAvailable();
    void showCrossPromo();
    void rateUs();
    /// <summary>
    /// Returns a Future of Unit, so callers wait for completion rather than a result.
    /// </summary>
    Future<Unit> askForPermissions();
  }
}
