using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>The models of a set of car parts.</summary>
  public sealed class CarPartModels {
    /// <summary>Every part of the set, gathered on the first read.</summary>
    public readonly LazyVal<ImmutableHashSet<CarPartModel>> all;

    public CarPartModels(
      ImmutableHashSet<CarPartModel<WheelPartBinding>> wheels,
      ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories,
      ImmutableHashSet<CarPartModel<BodyPartBinding>> bodies
    ) {
      all = F.lazy(() =>
        wheels.Cast<CarPartModel>().Concat(accessories).Concat(bodies).ToImmutableHashSet()
      );
    }

    /// <summary>
    /// One model for every part in each of its colours, which the customization of every car shows.
    /// </summary>
    public static CarPartModels createSharedModels(CarPartBindings bindings, PartUnlocksForAllCarsCfg cfg) {
      ImmutableHashSet<CarPartModel<A>> models<A>(IEnumerable<A> parts) where A : CarPartBinding =>
        parts.SelectMany(part =>
          part.colors.Length == 0
            ? new[] { new CarPartModel<A>(new BindingWithColor<A>(part, F.none<Color>()), part.uniqueIdentifier, cfg) }
            : part.colors.Select((color, idx) => new CarPartModel<A>(
              new BindingWithColor<A>(part, color.some()), $"{part.uniqueIdentifier}|{idx}", cfg
            ))
        ).ToImmutableHashSet();

      return new CarPartModels(models(bindings.wheels), models(bindings.accessories), models(bindings.bodies));
    }
  }
}
