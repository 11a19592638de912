using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A car's saved state, kept under its binding's identifier. The player has the car when all the
  /// content was bought or when the car was unlocked for good (with coins or a watched ad).
  /// </summary>
  public partial class CarsSkinModel {
    public readonly CarBinding binding;
    public readonly IRxVal<bool> isUnlocked;
    /// <summary>The parts the car can be given, in a mode with car customization.</summary>
    public readonly Option<CarPartModels> partModels;

    readonly PrefVal<bool> _unlockedPermanently;
    readonly Dictionary<string, PrefVal<string>> chosenParts = new Dictionary<string, PrefVal<string>>();

    CarsSkinModel(CarBinding binding, IRxVal<bool> unlockedAllCars, Option<CarPartModels> partModels) {
      this.binding = binding;
      this.partModels = partModels;
      _unlockedPermanently = PrefVal.player.boolean($"car-unlocked|{binding.uniqueIdentifier}", false);
      isUnlocked = _unlockedPermanently.zip(unlockedAllCars, F.or2);
    }

    public void unlockPermanently() => _unlockedPermanently.value = true;

    /// <summary>The key of the part of the kind that the player chose for the car; "" while it wears its own.</summary>
    public PrefVal<string> chosenPart(string kind) {
      if (!chosenParts.TryGetValue(kind, out var pref))
        chosenParts[kind] = pref = PrefVal.player.str($"car-part-chosen|{kind}|{binding.uniqueIdentifier}");
      return pref;
    }

    /// <summary>The car's own parts, each kind replaced by the part the player chose of it, on every side that has one.</summary>
    public PartsForSingleCar currentParts(PartsForSingleCar own) {
      Option<BindingWithColor<A>> chosen<A>() where A : CarPartBinding =>
        partModels.flatMap(m => m.all.strict.OfType<CarPartModel<A>>().find(p => p.chosenNow(this))).map(p => p.bindingWithColor);
      var wheels = chosen<WheelPartBinding>();
      return new PartsForSingleCar(
        chosen<BodyPartBinding>().getOrElse(own.body),
        own.rightWheels.flatMap(_ => wheels | own.rightWheels), own.leftWheels.flatMap(_ => wheels | own.leftWheels),
        chosen<AccessoryPartBinding>().fold(own.accessories, ImmutableHashSet.Create)
      );
    }

    public override string ToString() => $"{nameof(CarsSkinModel)}({binding.uniqueIdentifier})";

    /// <summary>
    /// Makes a car's model on the first call for it and gives the same one after, so that every
    /// world and screen showing the car sees one state.
    /// </summary>
    public sealed class Factory {
      readonly Option<CarPartModels> sharedPartModels;
      readonly IRxVal<bool> unlockedAllCars;
      readonly Dictionary<string, CarsSkinModel> models = new Dictionary<string, CarsSkinModel>();

      public Factory(Option<CarPartModels> sharedPartModels, IRxVal<bool> unlockedAllCars) {
        this.sharedPartModels = sharedPartModels;
        this.unlockedAllCars = unlockedAllCars;
      }

      public CarsSkinModel create(CarBinding binding) {
        if (!models.TryGetValue(binding.uniqueIdentifier, out var model))
          models[binding.uniqueIdentifier] = model = new CarsSkinModel(binding, unlockedAllCars, sharedPartModels);
        return model;
      }

      public override string ToString() => $"{nameof(CarsSkinModel)}.{nameof(Factory)}({models.Count} cars)";
    }
  }
}
