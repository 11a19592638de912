using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's extra (bonus) level. Its pref key names it in every saved value about it, so two
  /// extra levels are the same level when their keys are equal.
  /// </summary>
  [Serializable]
  public class ExtraLevelId : IEquatable<ExtraLevelId> {
    [SerializeField, NotNull] string _prefKey;
    [SerializeField] CollectableGemsOption _collectableGems;
    [SerializeField, NotNull] RuntimeSceneRef _levelScene = new RuntimeSceneRef();

    public string prefKey => _prefKey;
    /// <summary>How many gems the level holds; None when it has none to collect.</summary>
    public Option<uint> maybeCollectableGems => _collectableGems?.value ?? F.none<uint>();
    /// <summary>The level's own scene.</summary>
    public RuntimeSceneRef levelScene => _levelScene;

    ExtraLevelId() {}

    public ExtraLevelId(string prefKey, Option<uint> collectableGems) {
      _prefKey = prefKey;
      _collectableGems = new CollectableGemsOption(collectableGems);
    }

    public bool Equals(ExtraLevelId other) =>
      !ReferenceEquals(other, null) && string.Equals(_prefKey, other._prefKey);
    public override bool Equals(object obj) => Equals(obj as ExtraLevelId);
    public override int GetHashCode() => _prefKey != null ? _prefKey.GetHashCode() : 0;
    public override string ToString() => $"{nameof(ExtraLevelId)}({_prefKey})";

    [Serializable]
    public class CollectableGemsOption : UnityOption<uint> {
      public CollectableGemsOption() {}
      public CollectableGemsOption(Option<uint> value) : base(value) {}
    }
  }
}
