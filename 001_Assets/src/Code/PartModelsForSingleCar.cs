using System;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using System.Collections.Immutable;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using GenerationAttributes;

namespace Assets.Code {
  /* Car part models for a single car. */
  public struct PartModelsForSingleCar : IEquatable<PartModelsForSingleCar> {
    /// <summary>
    /// Body model, hashed as 0 when null.
    /// </summary>
    public readonly CarPartModel<BodyPartBinding> body;
    /// <summary>
    /// Each side is optional; None leaves that side without wheels.
    /// </summary>
    public readonly Option<CarPartModel<WheelPartBinding>> rightWheels, leftWheels;
    public readonly ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories;

    /// <summary>
    /// Combined model sets, built on first read of strict from the constructor arguments; the with
    /// methods return new instances so this stays in step.
    /// </summary>
    public readonly LazyVal<CarPartModels> allModels;
    /// <summary>
    /// Forces both this lazy value and the set's own lazy union.
    /// </summary>
    public ImmutableHashSet<CarPartModel> all { get { return allModels.strict.all.strict; } }

    public PartModelsForSingleCar(
      CarPartModel<BodyPartBinding> body,
      Option<CarPartModel<WheelPartBinding>> rightWheels,
      Option<CarPartModel<WheelPartBinding>> leftWheels,
      ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories
    ) {
      this.body = body;
      this.rightWheels = rightWheels;
      this.leftWheels = leftWheels;
      this.accessories = accessories;

      // Built from the parameters, not fields; both wheel sides merge into one set, so the same
      // model on left and right is kept once, and the body becomes a one-element set.
      allModels = F.lazy(() => new CarPartModels(
        rightWheels.asEnum().Concat(leftWheels.asEnum()).ToImmutableHashSet(),
        accessories,
        ImmutableHashSet.Create(body)
      ));
    }

    /* Utility APIs */
    public PartModelsForSingleCar withBody(
      CarPartModel<BodyPartBinding> body
    ) => new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    /// <summary>
    /// Replaces both sides at once; pass the current value to keep a side.
    /// </summary>
    public PartModelsForSingleCar withWheels(
      Option<CarPartModel<WheelPartBinding>> rightWheels,
      Option<CarPartModel<WheelPartBinding>> leftWheels
    ) => new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    public PartModelsForSingleCar withAccessories(
      ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories
    ) => new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    /* Utility API to simplify PartsForSingleCar */
    public PartsForSingleCar partsForSingleCar() {
      // Maps every model to its colored binding, keeping each wheel side's Option shape;
      // accessories sharing an equal binding collapse into one.
      return new PartsForSingleCar(
        body: body.bindingWithColor,
        rightWheels: rightWheels.map(_ => _.bindingWithColor),
        leftWheels: leftWheels.map(_ => _.bindingWithColor),
        accessories: accessories.Select(_ => _.bindingWithColor).ToImmutableHashSet()
      );
    }

    /* Equality & hash code implementation. */
    public bool Equals(PartModelsForSingleCar other) {
      // Accessories compare as sets, so order is ignored; allModels is skipped since it is derived
      // from the other fields.
      return
        Equals(body, other.body) &&
        rightWheels.Equals(other.rightWheels) &&
        leftWheels.Equals(other.leftWheels) &&
        accessories.SetEquals(other.accessories);
    }

    public override bool Equals(object obj) { return obj != null && obj is PartModelsForSingleCar && Equals((PartModelsForSingleCar) obj); }

    public override int GetHashCode() { unchecked {
      var hashCode = body != null ? body.GetHashCode() : 0;
      // Multiplying by 397 before each xor makes field order matter, so swapping right and left
      // wheels usually changes the hash.
      hashCode = (hashCode*397) ^ rightWheels.GetHashCode();
      hashCode = (hashCode*397) ^ leftWheels.GetHashCode();
      // Xor of the accessories' hashes, as they are compared as sets.
      hashCode = (hashCode*397) ^ (accessories != null ? accessories.Aggregate(0, (h, a) => h ^ a.GetHashCode()) : 0);
      return hashCode;
    }}

    public static bool operator ==(PartModelsForSingleCar left, PartModelsForSingleCar right) { return left.Equals(right); }
    public static bool operator !=(PartModelsForSingleCar left, PartModelsForSingleCar right) { return !left.Equals(right); }
  }
}
