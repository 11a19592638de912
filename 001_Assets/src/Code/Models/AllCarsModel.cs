using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;

namespace Assets.Code.Models {
  /// <summary>
  /// The cars of every world that the player unlocks (those after the ones each world gives from
  /// the start), each once.
  /// </summary>
  public class AllCarsModel {
    public readonly ImmutableArray<CarsSkinModel> models;

    AllCarsModel(ImmutableArray<CarsSkinModel> models) {
      this.models = models;
    }

    public static AllCarsModel create(
      DataForGameType gameData, CarsSkinModel.Factory factory
    ) => new AllCarsModel(
      gameData.worlds
        .SelectMany(world => world.cars.Skip(world.unlockedCarCount))
        .Select(factory.create)
        .Distinct()
        .ToImmutableArray()
    );

    public override string ToString() => $"{nameof(AllCarsModel)}({models.Length} cars)";
  }
}
