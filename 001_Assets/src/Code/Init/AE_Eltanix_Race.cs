/*
 * Race analytics events built as a chain of base classes, each adding one parameter to the
 * dictionary its parent returns. The root adds LevelLabel, the next layer adds AlienSelect, and
 * the next adds RevivesUsed. Concrete classes only supply the event name, so a class's parameters
 * are fixed by how deep it sits in the chain.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  /// <summary>
  /// Root of the chain; the event name is left abstract so each concrete race event names itself.
  /// </summary>
  public abstract class AE_Eltanix_Race : IFirebaseEvent {
    readonly string levelLabel;

    public abstract string eventName { get; }

    protected AE_Eltanix_Race(string levelLabel) {
      this.levelLabel = levelLabel;
    }

    /// <summary>
    /// Starts a fresh dictionary, which each shown subclass override extends by calling
    /// base.firebaseParams() first.
    /// </summary>
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("LevelLabel", levelLabel.firebaseParam());
  }

  public abstract class AE_Eltanix_RaceWithAlienSelect : AE_Eltanix_Race {
    readonly string selectedAlien;

    public abstract override string eventName { get; }

    protected AE_Eltanix_RaceWithAlienSelect(string levelLabel, string selectedAlien) : base(levelLabel) {
      this.selectedAlien = selectedAlien;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams().addAnd("AlienSelect", selectedAlien.firebaseParam());
  }

  /// <summary>
  /// Adds the revive count to level and alien, e.g. 2 revives yields LevelLabel, AlienSelect and
  /// RevivesUsed "2".
  /// </summary>
  public abstract class AE_Eltanix_RaceWithReviveCount : AE_Eltanix_RaceWithAlienSelect {
    readonly uint revivesUsed;

    public abstract override string eventName { get; }

    protected AE_Eltanix_RaceWithReviveCount(uint revivesUsed, string levelLabel, string selectedAlien) : base(levelLabel, selectedAlien) {
      this.revivesUsed = revivesUsed;
    }

    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams().addAnd("RevivesUsed", revivesUsed.ToString().firebaseParam());
  }

  /// <summary>
  /// Race_Start carries only LevelLabel, since it derives directly from the root.
  /// </summary>
  public class AE_Eltanix_Race_Start : AE_Eltanix_Race {
    public override string eventName => "Race_Start";
    
    public AE_Eltanix_Race_Start(string levelLabel) : base(levelLabel) {}
  }

  public class AE_Eltanix_Complete : AE_Eltanix_RaceWithReviveCount {
    public override string eventName => "Race_Complete";
    
    public AE_Eltanix_Complete(uint revivesUsed, string levelLabel, string selectedAlien) : base(
      revivesUsed, levelLabel, selectedAlien
    ) { }
  }

  public class AE_Eltanix_RacePaused : AE_Eltanix_RaceWithReviveCount {
    public override string eventName => "Race_Pause";

    public AE_Eltanix_RacePaused(uint revivesUsed, string levelLabel, string selectedAlien) : base(
      revivesUsed, levelLabel, selectedAlien
    ) { }
  }
}
