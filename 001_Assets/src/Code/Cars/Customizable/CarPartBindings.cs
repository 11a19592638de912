/*
 * Sorts a mixed list of car parts into bodies, wheels and accessories, each array keeping the
 * parts in their order in the list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Assets.Code.Cars.Customizable {
  /// <summary>The car parts of the customization, by kind.</summary>
  public sealed class CarPartBindings {
    public readonly ImmutableArray<BodyPartBinding> bodies;
    public readonly ImmutableArray<WheelPartBinding> wheels;
    public readonly ImmutableArray<AccessoryPartBinding> accessories;

    /// <summary>
    /// The list is walked three times, once per kind; an empty list gives three empty arrays.
    /// </summary>
    public CarPartBindings(IEnumerable<CarPartBinding> parts) {
      bodies = parts.OfType<BodyPartBinding>().ToImmutableArray();
      wheels = parts.OfType<WheelPartBinding>().ToImmutableArray();
      accessories = parts.OfType<AccessoryPartBinding>().ToImmutableArray();
    }

    public override string ToString() =>
      $"{nameof(CarPartBindings)}({nameof(bodies)}: {bodies.Length}, {nameof(wheels)}: {wheels.Length}, " +
      $"{nameof(accessories)}: {accessories.Length})";
  }
}
