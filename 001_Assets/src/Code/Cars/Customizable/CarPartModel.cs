using System.Collections.Generic;
using Assets.Code.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// A car part in one colour, and the cars the player has it on. When a part unlocked once is
  /// unlocked for every car, its state is kept under the part alone, otherwise under each car.
  /// </summary>
  public abstract class CarPartModel {
    /// <summary>Names the part in its colour.</summary>
    readonly string key;
    readonly PartUnlocksForAllCarsCfg unlocksCfg;
    readonly Dictionary<string, PrefVal<bool>> unlocked = new Dictionary<string, PrefVal<bool>>();

    protected CarPartModel(string key, PartUnlocksForAllCarsCfg unlocksCfg) {
      this.key = key;
      this.unlocksCfg = unlocksCfg;
    }

    public IRxVal<bool> isUnlocked(CarBinding car) => unlockedPref(car);
    public void unlock(CarBinding car) => unlockedPref(car).value = true;

    PrefVal<bool> unlockedPref(CarBinding car) {
      var prefKey = unlocksCfg.unlockAll
        ? $"car-part-unlocked|{key}"
        : $"car-part-unlocked|{key}|{car.uniqueIdentifier}";
      if (!unlocked.TryGetValue(prefKey, out var pref)) unlocked[prefKey] = pref = PrefVal.player.boolean(prefKey, false);
      return pref;
    }

    public override string ToString() => $"{nameof(CarPartModel)}({key})";
  }

  public sealed class CarPartModel<A> : CarPartModel where A : CarPartBinding {
    public readonly BindingWithColor<A> bindingWithColor;

    public CarPartModel(BindingWithColor<A> bindingWithColor, string key, PartUnlocksForAllCarsCfg unlocksCfg)
      : base(key, unlocksCfg) {
      this.bindingWithColor = bindingWithColor;
    }
  }
}
