/*
 * Supplies the constructor, printing, hashing and equality for a partial struct that groups the
 * car customization settings: the part unlock scope, the default unlocked share, the base coin
 * price and the tutorial flag. Each nested member is compared and hashed through its own Equals
 * and GetHashCode, so the struct compares by value all the way down.
 */
using System;

namespace Assets.Code.Configuration {
  public partial struct CarCustomizationCfg : IEquatable<CarCustomizationCfg> {
    public CarCustomizationCfg(
      PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg,
      PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault,
      BaseCarPartPrice baseCoinPrice, bool showCustomizationTutorial
    ) {
      this.partUnlocksForAllCarsCfg = partUnlocksForAllCarsCfg;
      this.percentOfCarPartsUnlockedFromGroupByDefault = percentOfCarPartsUnlockedFromGroupByDefault;
      this.baseCoinPrice = baseCoinPrice;
      this.showCustomizationTutorial = showCustomizationTutorial;
    }

    public override string ToString() =>
      $"CarCustomizationCfg(partUnlocksForAllCarsCfg: {partUnlocksForAllCarsCfg}, " +
      $"percentOfCarPartsUnlockedFromGroupByDefault: {percentOfCarPartsUnlockedFromGroupByDefault}, " +
      $"baseCoinPrice: {baseCoinPrice}, showCustomizationTutorial: {showCustomizationTutorial})";

    public override int GetHashCode() {
      // Unchecked lets the repeated multiply by 397 wrap on overflow rather than throw, even in a
      // build that checks arithmetic.
      unchecked {
        var hashCode = 0;
        // Starting from 0, the first step yields just this field's hash. Each later step
        // multiplies by 397 before the XOR, so the fields' order affects the result.
        hashCode = (hashCode * 397) ^ partUnlocksForAllCarsCfg.GetHashCode();
        hashCode = (hashCode * 397) ^ percentOfCarPartsUnlockedFromGroupByDefault.GetHashCode();
        hashCode = (hashCode * 397) ^ baseCoinPrice.GetHashCode();
        hashCode = (hashCode * 397) ^ showCustomizationTutorial.GetHashCode();
        return hashCode;
      }
    }

    /// <summary>
    /// Compares the same four fields that GetHashCode mixes, which keeps equal values hashing
    /// alike.
    /// </summary>
    public bool Equals(CarCustomizationCfg other) =>
      partUnlocksForAllCarsCfg.Equals(other.partUnlocksForAllCarsCfg)
      && percentOfCarPartsUnlockedFromGroupByDefault.Equals(other.percentOfCarPartsUnlockedFromGroupByDefault)
      && baseCoinPrice.Equals(other.baseCoinPrice)
      && showCustomizationTutorial == other.showCustomizationTutorial;

    public override bool Equals(object obj) => obj is CarCustomizationCfg o && Equals(o);

    public static bool operator ==(CarCustomizationCfg left, CarCustomizationCfg right) => left.Equals(right);
    public static bool operator !=(CarCustomizationCfg left, CarCustomizationCfg right) => !left.Equals(right);
  }
}
