using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// The parts a car wears, each in its colour: the body, the wheels of each side (None for a side
  /// without wheels) and the accessories.
  /// </summary>
  public struct PartsForSingleCar {
    public readonly BindingWithColor<BodyPartBinding> body;
    public readonly Option<BindingWithColor<WheelPartBinding>> rightWheels, leftWheels;
    public readonly ImmutableHashSet<BindingWithColor<AccessoryPartBinding>> accessories;

    public PartsForSingleCar(
      BindingWithColor<BodyPartBinding> body,
      Option<BindingWithColor<WheelPartBinding>> rightWheels,
      Option<BindingWithColor<WheelPartBinding>> leftWheels,
      ImmutableHashSet<BindingWithColor<AccessoryPartBinding>> accessories
    ) {
      this.body = body;
      this.rightWheels = rightWheels;
      this.leftWheels = leftWheels;
      this.accessories = accessories;
    }

    public override string ToString() =>
      $"{nameof(PartsForSingleCar)}({body}, {rightWheels}, {leftWheels}, {nameof(accessories)}: {accessories.Count})";
  }
}
