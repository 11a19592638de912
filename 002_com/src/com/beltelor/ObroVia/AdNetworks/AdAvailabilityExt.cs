/*
 * Converts between AdAvailability values and plain booleans in both directions.
 */
namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdAvailabilityExt {
    /// <summary>
    /// Every value except Available yields false.
    /// </summary>
    public static bool isAvailable(this AdAvailability availability) =>
      availability == AdAvailability.Available;

    public static AdAvailability toAvailability(bool available) =>
      available ? AdAvailability.Available : AdAvailability.NotAvailable;
  }
}
