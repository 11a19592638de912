/*
 * Plays the City world's first car from a cold start and checks the play screen. It covers which
 * level is picked, the gas and brake buttons, pause and resume, the home prompt, restart, winning
 * at the finish and losing on health. PlayerPrefs set before play() shape the starting progress.
 * State is read from the printed screen, from Time.timeScale and from the static PlayScreen
 * instance and car.
 */
using Assets.Code.Cars;
using Assets.Code.Init;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests {
  public class PlayScreenTests {
    public PlayScreenTests() => PlayerLoop.reset();

    /// <summary>The City world's first car tapped, on a first start.</summary>
    static Player.Session play() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      // Taps through the first-start prompts and the start screen, opens City and taps its first
      // car button.
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "_start", "City", "buttonPrefab(Clone)" })
        player.click(name);
      return player;
    }

    [Fact]
    public void aTappedCarPlaysTheWorldsNextLevel() {
      // With two City levels completed, the next level is 3, and no coin-unlock button appears for
      // it.
      PlayerPrefs.SetInt("world-levels-completed|city", 2);
      var player = play();
      Assert.Contains("[_pauseButton]\n[_goButton]\n[_brakeButton]", player.screen());
      Assert.DoesNotContain("[_unlockWithCoins]", player.screen());
      Assert.Equal(3u, PlayScreen.instance.get.level.levelNumber);
    }

    [Fact]
    public void theGasAndTheBrakeHeldDriveTheCarForwardAndBack() {
      var player = play();
      var car = PlayScreen.carInstance.get;
      // Holding gas sets Forward and the screen prints a turn rate of -1500. The brake flips both
      // the sign and the mode, and releasing both buttons returns to Nothing with no turn text.
      player.hold("_goButton", true);
      Assert.Equal(BaseCar.DriveMode.Forward, car.input().driveMode);
      Assert.Contains("turning at -1500", player.screen());
      player.hold("_goButton", false);
      player.hold("_brakeButton", true);
      Assert.Equal(BaseCar.DriveMode.Backward, car.input().driveMode);
      Assert.Contains("turning at 1500", player.screen());
      player.hold("_brakeButton", false);
      Assert.Equal(BaseCar.DriveMode.Nothing, car.input().driveMode);
      Assert.DoesNotContain("turning at", player.screen());
    }

    [Fact]
    public void thePauseStopsTheTimeUntilResumed() {
      var player = play();
      player.click("_pauseButton");
      Assert.Equal(0, Time.timeScale);
      Assert.Contains("[_resume]", player.screen());
      player.click("_resume");
      Assert.Equal(1, Time.timeScale);
      Assert.DoesNotContain("[_resume]", player.screen());
    }

    [Fact]
    public void aPauseDuringTheResumeAnimationStaysPaused() {
      var player = play();
      player.click("_pauseButton");
      // Pointer.click and a short loop tick leave the resume animation 0.1 s in when pause is
      // tapped again. A second later, time must still be stopped.
      Pointer.click(player.find("_resume"));
      PlayerLoop.runFor(.1f);
      Pointer.click(player.find("_pauseButton"));
      PlayerLoop.runFor(1);
      Assert.Equal(0, Time.timeScale);
      Assert.Contains("[_resume]", player.screen());
      player.click("_resume");
    }

    [Fact]
    public void homeAsksAndNoStaysPaused() {
      var player = play();
      player.click("_pauseButton");
      player.click("_home");
      Assert.Contains("Your level progress will be lost. Are you sure?", player.screen());
      // No closes only the prompt; the play controls and the pause menu both stay.
      player.click("No");
      Assert.DoesNotContain("Are you sure?", player.screen());
      Assert.Contains("[_goButton]", player.screen());
      Assert.Contains("[_resume]", player.screen());
      player.click("_resume");
    }

    [Fact]
    public void aRestartPlaysTheLevelAgainWithANewCar() {
      var player = play();
      var car = PlayScreen.carInstance.get;
      player.click("_pauseButton");
      player.click("_restart");
      // The old car compares equal to null once destroyed, a new car is set, and time runs again.
      Assert.True(car == null);
      Assert.True(PlayScreen.carInstance.isSome);
      Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void theCarAtTheFinishWinsTheLevel() {
      var player = play();
      // touch must report true here. The first place then shows and the driving controls go away.
      Assert.True(player.touch("_carPrefab(Clone)", "_finish"));
      Assert.Contains("placeText: 1", player.screen());
      Assert.DoesNotContain("[_goButton]", player.screen());
      // After ten seconds of player loop, _next starts level 2.
      PlayerLoop.runFor(10);
      player.click("_next");
      Assert.Equal(2u, PlayScreen.instance.get.level.levelNumber);
    }

    [Fact]
    public void theCarOutOfHealthWithNoVideoForARevivalLosesTheLevel() {
      var player = play();
      // Three damage ends the car's health. With no video for a revival, the end screen offers
      // only a replay.
      PlayScreen.instance.get.healthOpt.get.damage(3);
      PlayerLoop.runFor(10);
      Assert.Contains("[_replay]", player.screen());
      Assert.DoesNotContain("[_next]", player.screen());
      Assert.DoesNotContain("[_goButton]", player.screen());
    }
  }
}
