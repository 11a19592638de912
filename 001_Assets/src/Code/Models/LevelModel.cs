using System;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A regular level of a world, named by its number from 1. Levels open in order: a level is
  /// unlocked once every level before it is done.
  /// </summary>
  public class LevelModel {
    public readonly LevelId id;
    readonly IRxVal<int> levelsCompleted;
    readonly Action<LevelModel> onPick;

    public LevelModel(LevelId id, IRxVal<int> levelsCompleted, Action<LevelModel> onPick) {
      this.id = id;
      this.levelsCompleted = levelsCompleted;
      this.onPick = onPick;
    }

    public string name => (id.value + 1).ToString();
    public bool isUnlocked => id.value <= levelsCompleted.value;

    /// <summary>Picks the level to play; a locked level is not picked.</summary>
    public void pick() {
      if (isUnlocked) onPick(this);
    }

    public override string ToString() => $"{nameof(LevelModel)}({id})";
  }
}
