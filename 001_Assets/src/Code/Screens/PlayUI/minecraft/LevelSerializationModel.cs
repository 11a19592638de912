/*
 * Pairs a level serialization with an optional saved level as an immutable value, giving it
 * field-by-field equality, a matching hash code and a readable string form.
 */
using System;
using Assets.Code.BlockEditor;
using Code.Blocks.PrefabStorage;
using Code.BlockSerialization;
using Code.UI.Screens;
using ModestTree;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI.minecraft {
  public struct LevelSerializationModel : IEquatable<LevelSerializationModel> {
    public readonly LevelSerialization serialization;
    public readonly com.beltelor.LORVARELLib.Functional.Option<SavedLevel> level;

    public LevelSerializationModel(
      LevelSerialization serialization, com.beltelor.LORVARELLib.Functional.Option<SavedLevel> level
    ) {
      this.serialization = serialization;
      this.level = level;
    }

    public override string ToString() =>
      "LevelSerializationModel(serialization: " + serialization + ", level: " + level + ")";

    public override int GetHashCode() {
      var hash = 0;
      // Multiplication binds tighter than XOR, so each step is (hash * 397) ^ fieldHash; the first
      // step leaves just the serialization's hash, since 0 * 397 is 0.
      hash = hash * 397 ^ serialization.GetHashCode();
      hash = hash * 397 ^ level.GetHashCode();
      return hash;
    }

    public bool Equals(LevelSerializationModel other) =>
      serialization.Equals((object) other.serialization) && level.Equals(other.level);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // The type test comes before the cast, so an object of another type returns false instead of
      // throwing.
      return obj is LevelSerializationModel && Equals((LevelSerializationModel) obj);
    }

    /// <summary>
    /// Both operators go through Equals, so == and != always agree with it.
    /// </summary>
    public static bool operator ==(LevelSerializationModel left, LevelSerializationModel right) => left.Equals(right);
    public static bool operator !=(LevelSerializationModel left, LevelSerializationModel right) => !left.Equals(right);
  }
}
