/*
 * Holds the subscription offer's delay and the consumable products flag in an immutable object.
 * ToString prints both fields.
 */
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  public sealed class SubscriptionData {
    /// <summary>How long the game waits before it offers the subscription.</summary>
    public readonly Duration delayTime;
    /// <summary>
    /// Stored as given, independent of the delay.
    /// </summary>
    public readonly bool consumableProductsActive;

    public SubscriptionData(Duration delayTime, bool consumableProductsActive) {
      this.delayTime = delayTime;
      this.consumableProductsActive = consumableProductsActive;
    }

    public override string ToString() =>
      $"{nameof(SubscriptionData)}({nameof(delayTime)}: {delayTime}, " +
      $"{nameof(consumableProductsActive)}: {consumableProductsActive})";
  }
}
