using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's saved state, kept under its binding's prefix. A world is unlocked when it is free
  /// (unlocked by default), when all worlds are unlocked, when it was unlocked for good (bought or
  /// earned), or until the end of a timed unlock.
  /// </summary>
  public class WorldModel {
    public readonly WorldBinding binding;
    public readonly WorldId id;
    public readonly bool unlockedByDefault;

    readonly IRxVal<bool> allWorldsUnlocked;
    readonly Fn<DateTime> now;
    readonly PrefVal<bool> _unlockedPermanently;
    readonly PrefVal<DateTime> _unlockedUntil;
    readonly PrefVal<int> _levelsCompleted;
    readonly LazyVal<NonEmpty<ImmutableArray<CarsSkinModel>>> _carsSkinModels;
    readonly Subject<Either<ExtraLevelId, LevelModel>> _levelPicked = new Subject<Either<ExtraLevelId, LevelModel>>();

    /// <summary>The world's levels, one for each of the binding's levels, in order.</summary>
    public readonly ImmutableArray<LevelModel> levels;
    /// <summary>The world's extra levels open once all of its levels are done.</summary>
    public readonly IRxVal<bool> extraLevelsUnlocked;

    /// <param name="carSkinFactory">Makes the models of the world's cars.</param>
    public WorldModel(
      WorldBinding binding, bool unlockedByDefault, IRxVal<bool> allWorldsUnlocked,
      Option<CarsSkinModel.Factory> carSkinFactory = default, Fn<DateTime> now = null
    ) {
      this.binding = binding;
      this.unlockedByDefault = unlockedByDefault;
      this.allWorldsUnlocked = allWorldsUnlocked;
      this.now = now ?? (() => DateTime.Now);
      id = new WorldId(binding.prefix);
      _unlockedPermanently = PrefVal.player.boolean(unlockedPermanentlyKey(id), false);
      _unlockedUntil = PrefVal.player.dateTime(unlockedUntilKey(id), DateTime.MinValue);
      _levelsCompleted = PrefVal.player.integer(levelsCompletedKey(id), 0);
      _carsSkinModels = F.lazy(() => {
        var factory = carSkinFactory.getOrThrow($"{this} was made without a car model factory");
        return binding.cars.Select(factory.create).ToImmutableArray().toNonEmpty()
          .getOrThrow($"{this} has no cars");
      });
      levels = Enumerable.Range(0, binding.numberOfLevels)
        .Select(idx => new LevelModel(new LevelId(idx), levelsCompleted, level => _levelPicked.push(level)))
        .ToImmutableArray();
      extraLevelsUnlocked = _levelsCompleted.map(done => done >= binding.numberOfLevels);
    }

    public static string unlockedPermanentlyKey(WorldId id) => $"world-unlocked|{id.value}";
    public static string unlockedUntilKey(WorldId id) => $"world-unlocked-until|{id.value}";
    public static string levelsCompletedKey(WorldId id) => $"world-levels-completed|{id.value}";

    /// <summary>The asset's name, which stays the same when the shown name is translated.</summary>
    public string name => binding.name;

    /// <summary>The models of the world's cars, in the binding's order, made on the first read.</summary>
    public NonEmpty<ImmutableArray<CarsSkinModel>> carsSkinModels => _carsSkinModels.strict;

    /// <summary>The cars that the player unlocks: the world's cars after the ones playable from the start.</summary>
    public IEnumerable<CarsSkinModel> carsSkinModelsWithoutDefaultCars =>
      carsSkinModels.a.Skip(binding.unlockedCarCount);

    /// <summary>How many levels of the world, counted from the first, are done.</summary>
    public IRxVal<int> levelsCompleted => _levelsCompleted;

    /// <summary>The unlocked levels that the player picks, as they pick them; an extra level on the left.</summary>
    public com.beltelor.LORVARELLib.Reactive.IObservable<Either<ExtraLevelId, LevelModel>> levelPicked => _levelPicked;

    /// <summary>Picks the extra level to play; while the extra levels are locked it is not picked.</summary>
    public void pickExtraLevel(ExtraLevelId level) {
      if (extraLevelsUnlocked.value) _levelPicked.push(level);
    }

    /// <summary>The end of the timed unlock, while one lasts.</summary>
    public Option<DateTime> unlockedUntil {
      get {
        var until = _unlockedUntil.value;
        return until > now() ? until.some() : F.none<DateTime>();
      }
    }

    public bool isUnlocked =>
      unlockedByDefault || allWorldsUnlocked.value || _unlockedPermanently.value || unlockedUntil.isSome;

    public void unlockPermanently() => _unlockedPermanently.value = true;

    /// <summary>Unlocks the world until then; a timed unlock that lasts longer is kept.</summary>
    public void unlockTimed(DateTime until) {
      if (until > _unlockedUntil.value) _unlockedUntil.value = until;
    }

    public void unlockTimed(int seconds) => unlockTimed(now().AddSeconds(seconds));

    /// <summary>
    /// Marks the level at that index (0 for the first) done. The count never goes down, so playing
    /// an earlier level again changes nothing.
    /// </summary>
    public void levelCompleted(int levelIndex) {
      if (levelIndex + 1 > _levelsCompleted.value) _levelsCompleted.value = levelIndex + 1;
    }

    public override string ToString() => $"{nameof(WorldModel)}({id})";
  }
}
