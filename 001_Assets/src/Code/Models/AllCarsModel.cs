using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The cars of every world that the player unlocks (those after the ones each world gives from
  /// the start), each once.
  /// </summary>
  public class AllCarsModel {
    public readonly ImmutableArray<CarsSkinModel> models;
    /// <summary>The player has every car: all the content was bought, or each car was unlocked.</summary>
    public readonly IRxVal<bool> allUnlocked;

    AllCarsModel(ImmutableArray<CarsSkinModel> models, IRxVal<bool> unlockedAllCars) {
      this.models = models;
      allUnlocked = unlockedAllCars.zip(
        RxValOps.anyOf(models.Select(_ => _.isUnlocked), false), (all, anyLocked) => all || !anyLocked
      );
    }

    public static AllCarsModel create(
      DataForGameType gameData, CarsSkinModel.Factory factory, IRxVal<bool> unlockedAllCars
    ) => new AllCarsModel(
      gameData.worlds
        .SelectMany(world => world.cars.Skip(world.unlockedCarCount))
        .Select(factory.create)
        .Distinct()
        .ToImmutableArray(),
      unlockedAllCars
    );

    public override string ToString() => $"{nameof(AllCarsModel)}({models.Length} cars)";
  }
}
