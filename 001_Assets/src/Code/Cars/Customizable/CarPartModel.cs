using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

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

    /// <summary>Whether the player chose this part, of all the parts of its kind, for the car.</summary>
    public IRxVal<bool> isChosen(CarsSkinModel car) => car.chosenPart(kind).map(chosen => chosen == key);
    public bool chosenNow(CarsSkinModel car) => car.chosenPart(kind).value == key;
    public void choose(CarsSkinModel car) => car.chosenPart(kind).value = key;

    /// <summary>Body, wheels or accessory: a car wears one chosen part of each kind.</summary>
    protected abstract string kind { get; }
    public abstract CarPartBinding binding { get; }
    public abstract Option<Color> color { get; }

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

    protected override string kind => typeof(A).Name;
    public override CarPartBinding binding => bindingWithColor.binding;
    public override Option<Color> color => bindingWithColor.color;
  }
}
