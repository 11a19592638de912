/*
 * Plays SolvoNor levels of the Space world from a cold start, with Farm counted as won. It covers
 * the extra level's lock, the runner hero, gem and experience rewards, the blaster against an
 * enemy, and weapon upgrades priced in gems. Each case sets stored progress first. Results are
 * then read from the printed screen, from the stored gems and from the static PlayScreen car.
 */
using Assets.Code.Init;
using Assets.Code.Screens;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class SolvoNorTests {
    public SolvoNorTests() {
      PlayerLoop.reset();
      // Five completed Farm levels, stored before each case.
      PlayerPrefs.SetInt("world-levels-completed|farm", 5);
    }

    /// <summary>The Space world's first car tapped (or what is named), on a first start after Farm's levels are won.</summary>
    static Player.Session play(string tap = "selectButton") {
      var player = new Player.Session();
      player.start(typeof(Loader));
      // tap chooses the level button and is selectButton unless a case names another.
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "_start", "Space", tap })
        player.click(name);
      return player;
    }

    [Fact]
    public void theExtraLevelStaysLockedUntilTheWorldsLastLevelIsWon() {
      PlayerPrefs.SetInt("world-levels-completed|space", 4);
      var player = play("extraLevel");
      // With 4 levels won, the extra level shows as locked. Winning the level that selectButton
      // opens unlocks it, and the extra level then starts with the hero car.
      Assert.Contains("locked: locked\n[extraLevel]", player.screen());
      player.click("selectButton");
      player.touch("_carPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      foreach (var name in new[] { "_home", "_start", "Space", "extraLevel" }) player.click(name);
      Assert.Equal("_heroCarPrefab(Clone)", PlayScreen.carInstance.get.name);
    }

    [Fact]
    public void theRunnerHeroWaitsForTheFirstJumpDiesAtTheHazardAndWinsTheExperienceAndTheGemOnce() {
      PlayerPrefs.SetInt("world-levels-completed|space", 5);
      var player = play("extraLevel");
      // The runner waits on a tutorial until the first jump tap. That tap removes the tutorial and
      // sets the hero moving at (15, 10).
      Assert.Contains("[jumpClick]\n_runnerTutorial: Tap jump to run\n", player.screen());
      player.click("jumpClick");
      Assert.DoesNotContain("_runnerTutorial", player.screen());
      Assert.Equal(new Vector2(15, 10), PlayScreen.carInstance.get.body.velocity);
      player.touch("_heroCarPrefab(Clone)", "hazard");
      Assert.Contains("[_replay]", player.screen());
      Assert.DoesNotContain("[_next]", player.screen());
      // Losing at the hazard offers only a replay, with no upgrade popup.
      Assert.DoesNotContain("[acceptTryUpgradePopup]", player.screen());
      player.click("_replay");
      player.touch("_heroCarPrefab(Clone)", "_gem");
      player.touch("_heroCarPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      // The replayed run earns 100 experience and the one gem.
      Assert.Contains("experienceText: 100\ngemsText: 1\n", player.screen());
      player.click("_next");
      player.click("backButton(Clone)");
      player.click("_replay");
      // On a later replay, the gem collected before can no longer be touched.
      Assert.False(player.touch("_heroCarPrefab(Clone)", "_gem"));
      player.touch("_heroCarPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      player.click("_next");
      Assert.Contains("_name: Space", player.screen());
    }

    [Fact]
    public void aSpaceLevelsEndShowsItsGemCollectedOnceAndTheExperienceWhoseLevelUpGivesItsGems() {
      var player = play();
      player.touch("_carPrefab(Clone)", "_gem");
      // A second touch of the same gem adds nothing, so gemsText stays at 1.
      player.touch("_carPrefab(Clone)", "_gem");
      player.touch("_carPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      Assert.Contains("experienceText: 120\ngemsText: 1\n", player.screen());
      // The end screen shows level 2 and a currency of 21, with no video offer.
      Assert.Contains("_number: 2\n_currencyText: 21\n", player.screen());
      Assert.DoesNotContain("[_watchAd]", player.screen());
    }

    [Fact]
    public void theBlastersActivationSpawnsItsShotWhoseHitsTakeTheEnemysHealthUntilItIsDestroyed() {
      var player = play();
      // Pressing and releasing fire spawns one shot. Its first hit halves the enemy's bar and its
      // second destroys the enemy.
      player.hold("_fireButton", true);
      player.hold("_fireButton", false);
      var healthBar = player.find("enemy").GetComponentInChildren<UnityEngine.UI.Image>();
      Assert.True(player.touch("blasterShot(Clone)", "enemy"));
      Assert.Equal(0.5f, healthBar.fillAmount);
      player.touch("blasterShot(Clone)", "enemy");
      Assert.Null(player.find("enemy"));
    }

    [Fact]
    public void aWeaponUpgradeSpendsItsPriceInGemsAndIsRefusedWhenGemsAreShort() {
      // Ten stored gems to start; after the win, the upgrade screen shows 30.
      PlayerPrefs.SetInt("gems", 10);
      var player = play();
      player.touch("_carPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      player.click("goToUpgradeScreenButtonOnWin");
      Assert.Contains("level: 1\nprice: 30\n[_upgradeBtn]", player.screen());
      Assert.Contains("_currencyText: 30\n", player.screen());
      player.click("_upgradeBtn");
      // Confirming pays the price of 30, so gems fall to 0 and the next level costs 60.
      player.click("_popupYes");
      Assert.Contains("level: 2\nprice: 60\n[_upgradeBtn]", player.screen());
      Assert.Contains("_currencyText: 0\n", player.screen());

      player.click("_upgradeBtn");
      // Without enough gems, the upgrade offers a pack of 500 for 4.99 instead, and the stored
      // gems stay at 0.
      Assert.Contains("_amount: 500\n_price: 4.99", player.screen());
      Assert.Equal(0, PlayerPrefs.GetInt("gems"));
    }
  }
}
