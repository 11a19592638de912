namespace Assets.Code.Models {
  /// <summary>How a level ended.</summary>
  public enum WeaGameState : byte { Won, Dead }

  public static class WeaGameStateExts {
    public static bool isWon(this WeaGameState state) => state == WeaGameState.Won;
  }

  /// <summary>What every flavor knows of a finished level: how it ended, its seconds and the metres driven.</summary>
  public class LevelCompleteCommonData {
    public readonly WeaGameState state;
    public readonly float time, distance;

    public LevelCompleteCommonData(WeaGameState state, float time, float distance) {
      this.state = state;
      this.time = time;
      this.distance = distance;
    }
  }

  public class LevelCompleteData {
    public readonly LevelCompleteCommonData commonData;
    public LevelCompleteData(LevelCompleteCommonData commonData) { this.commonData = commonData; }
  }

  public class LevelCompletedFkrData {
    public readonly LevelCompleteData levelCompleteData;
    public LevelCompletedFkrData(LevelCompleteData levelCompleteData) { this.levelCompleteData = levelCompleteData; }
  }

  /// <summary>The place the player finished a race in, 1 for the first.</summary>
  public class FinishData {
    public readonly uint place;
    public FinishData(uint place) { this.place = place; }
    public bool isWinner => place == 1;
  }

  public class LevelCompletedRcData {
    public readonly LevelCompletedFkrData fkrData;
    public readonly FinishData finishPlace;

    public LevelCompletedRcData(LevelCompletedFkrData fkrData, FinishData finishPlace) {
      this.fkrData = fkrData;
      this.finishPlace = finishPlace;
    }
  }

  public class LevelCompletedSolvonorData {
    public readonly LevelCompletedRcData rcData;
    public readonly uint gemsCollected;
    /// <summary>The level was a runner level: a lost one offers no weapon upgrade.</summary>
    public readonly bool levelWasRunner;

    public LevelCompletedSolvonorData(LevelCompletedRcData rcData, uint gemsCollected, bool levelWasRunner) {
      this.rcData = rcData;
      this.gemsCollected = gemsCollected;
      this.levelWasRunner = levelWasRunner;
    }
  }

  /// <summary>What the race's analytics tell of it: the world, the level and the car.</summary>
  public class RaceEventData {
    public readonly string world, level, car;

    public RaceEventData(string world, string level, string car) {
      this.world = world;
      this.level = level;
      this.car = car;
    }
  }
}
