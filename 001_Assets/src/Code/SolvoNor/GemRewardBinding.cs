/*
 * Makes a level gem collectible once, remembering in a player pref, keyed by world, level and gem
 * id, whether it was taken. init builds that key, hides the object if the gem is already
 * collected, and stores the pref with the callback. collect then sets the pref and fires the
 * callback. Prefs are kept in a static cache, so gems with the same key share one PrefVal. Enabled
 * instances are reported to a static tracker.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.Dialog;
using JetBrains.Annotations;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.SolvoNor {
  public class GemRewardBinding : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    public static readonly ActiveInstanceTracker<GemRewardBinding> instanceTracker =
      new ActiveInstanceTracker<GemRewardBinding>();

    /// <summary>
    /// Keyed by the full pref key string, so each key gets a single PrefVal.
    /// </summary>
    private static readonly Dictionary<string, PrefVal<bool>>
      cachedGemsCollectedInLevelPrefs = new Dictionary<string, PrefVal<bool>>();

    /// <summary>
    /// Pairs the persisted flag with the callback; equality compares both fields.
    /// </summary>
    struct CollectData : IEquatable<CollectData> {
      public readonly PrefVal<bool> pref;
      public readonly Action onCollected;

      public CollectData(PrefVal<bool> pref, Action onCollected) {
        this.pref = pref;
        this.onCollected = onCollected;
      }

      public override string ToString() => $"CollectData(pref: {pref}, onCollected: {onCollected})";

      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          // Standard 397-multiplier combine; unchecked lets the multiplication wrap on overflow.
          hashCode = (hashCode*397) ^ (pref == null ? 0 : pref.GetHashCode());
          hashCode = (hashCode*397) ^ (onCollected == null ? 0 : onCollected.GetHashCode());
          return hashCode;
        }
      }

      public bool Equals(CollectData other) =>
        pref.Equals(other.pref) && onCollected.Equals(other.onCollected);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is CollectData && Equals((CollectData) obj);
      }

      public static bool operator ==(CollectData left, CollectData right) => left.Equals(right);

      public static bool operator !=(CollectData left, CollectData right) => !left.Equals(right);
    }

    [SerializeField, Help(HelpType.Info, "Ids in the level starts from 0. For example if you want to set 2 gems in the level, then for the first one assign id = 0, and for the second one id = 1")]
    private uint _id;

    /// <summary>
    /// Stays None until init, so collect does nothing on an uninitialised gem.
    /// </summary>
    private Option<CollectData> collectData = Option<CollectData>.None;

    public void OnEnable() => instanceTracker.onEnable(this);

    public void OnDisable() => instanceTracker.onDisable(this);

    public void init(
      Either<ExtraLevelId, LevelId> levelId, WorldId worldId, Action onGemCollected
    ) {
      // Extra levels use their pref key; normal levels use their numeric value, e.g. level 3 gives
      // "3".
      var levelIdStr = levelId.fold(_ => _.prefKey, _ => _.value.ToString());
      var pref       = gemWasCollectedInLevel(worldId, levelIdStr, _id);
      // A gem that is already collected stays hidden when the level loads.
      gameObject.SetActive(!pref.value);
      collectData = new CollectData(pref, onGemCollected).some();
    }

    [PublicAPI]
    public void collect() {
      foreach (var data in collectData) {
        var pref = data.pref;
        // The check makes repeat calls harmless: once the pref is true, the callback is not fired
        // again.
        if (!pref.value) {
          pref.value = true;
          data.onCollected();
        }
      }
    }

    /// <summary>
    /// E.g. world 1, level "3", gem 0 gives "gem-collected|1|3|0".
    /// </summary>
    static string gemsCollectedInLevelKey(WorldId worldId, string levelId, uint gemId) =>
      $"gem-collected|{worldId.value}|{levelId}|{gemId}";

    public static PrefVal<bool> gemWasCollectedInLevel(
      WorldId worldId, string levelId, uint gemId
    ) =>
      cachedGemsCollectedInLevelPrefs.getOrUpdate(
        gemsCollectedInLevelKey(worldId, levelId, gemId),
        () => PrefVal.player.boolean(gemsCollectedInLevelKey(worldId, levelId, gemId))
      );

    public uint id => _id;
  }
}
