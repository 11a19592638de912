using Assets.Code.Init;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class SolvoNorTests {
    public SolvoNorTests() {
      PlayerLoop.reset();
      PlayerPrefs.SetInt("world-levels-completed|farm", 5);
    }

    /// <summary>The Space world's first car tapped, on a first start after Farm's levels are won.</summary>
    static Player.Session play() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "_start", "Space", "selectButton" })
        player.click(name);
      return player;
    }

    [Fact]
    public void aSpaceLevelsEndShowsItsGemCollectedOnceAndTheExperienceWhoseLevelUpGivesItsGems() {
      var player = play();
      player.touch("_carPrefab(Clone)", "_gem");
      player.touch("_carPrefab(Clone)", "_gem");
      player.touch("_carPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      Assert.Contains("experienceText: 120\ngemsText: 1\n", player.screen());
      Assert.Contains("_number: 2\n_currencyText: 21\n", player.screen());
      Assert.DoesNotContain("[_watchAd]", player.screen());
    }

    [Fact]
    public void theBlastersActivationSpawnsItsShotWhoseHitsTakeTheEnemysHealthUntilItIsDestroyed() {
      var player = play();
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
      PlayerPrefs.SetInt("gems", 10);
      var player = play();
      player.touch("_carPrefab(Clone)", "_finish");
      PlayerLoop.runFor(10);
      player.click("goToUpgradeScreenButtonOnWin");
      Assert.Contains("level: 1\nprice: 30\n[_upgradeBtn]", player.screen());
      Assert.Contains("_currencyText: 30\n", player.screen());
      player.click("_upgradeBtn");
      player.click("_popupYes");
      Assert.Contains("level: 2\nprice: 60\n[_upgradeBtn]", player.screen());
      Assert.Contains("_currencyText: 0\n", player.screen());

      player.click("_upgradeBtn");
      Assert.Contains("_amount: 500\n_price: 4.99", player.screen());
      Assert.Equal(0, PlayerPrefs.GetInt("gems"));
    }
  }
}
