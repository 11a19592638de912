/*
 * Drives the running game from the Loader through the first-start taps into the mini-games hub,
 * then plays each of the five mini-games by tapping or dragging named objects. Each case reads its
 * result from the printed screen, from object states and positions, or from PlayerPrefs. The
 * constructor resets the player loop, so every case starts from the same fresh state.
 */
using System.Linq;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using UnityEngine;
using Xunit;
using static Assets.Code.MiniGames.TwoStateToggleable;

namespace Game.Tests {
  public class MiniGamesTests {
    public MiniGamesTests() => PlayerLoop.reset();

    /// <summary>
    /// Starts a session at Loader and taps through the first-start prompts and the start screen
    /// into the MiniGames hub. Every case begins from here.
    /// </summary>
    static Player.Session hub() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "_start", "MiniGames" }) player.click(name);
      return player;
    }

    /// <summary>
    /// World position of the first object found under that name, so shapes, holes, pieces and slots
    /// can be compared by where they sit.
    /// </summary>
    static Vector3 at(string name) => GameObject.Find(name).transform.position;

    [Fact]
    public void aPoppedBalloonCountsOnceAndQuittingLeadsBackToTheHubAndWorldSelectWithThePlayCounted() {
      var player = hub();
      Assert.Contains("[Balloons]\n[Memory]\n[Shapes]\n[Coloring]\n[Puzzles]", player.screen());
      player.click("Balloons");
      player.click("balloon(Clone)");
      // Both taps find an object named balloon(Clone), yet the count stays at 1 after the second
      // tap.
      player.click("balloon(Clone)");
      Assert.Contains("popped: 1", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("[Balloons]", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("_name: City", player.screen());
      Assert.Equal(1, PlayerPrefs.GetInt("minigame-playcount-BalloonPop"));
    }

    [Fact]
    public void twoDifferentMemoryCardsCloseAgainAndAPairStaysOpen() {
      var player = hub();
      player.click("Memory");
      player.click("card1");
      player.click("card3");
      // Cards 1 and 3 differ, so card1 has turned back to State.A after the second pick.
      Assert.Equal(State.A, GameObject.Find("card1").GetComponent<TwoStateToggleable>().state);
      player.click("card1");
      player.click("card2");
      Assert.Equal(State.B, GameObject.Find("card1").GetComponent<TwoStateToggleable>().state);
      Assert.Equal(State.B, GameObject.Find("card2").GetComponent<TwoStateToggleable>().state);
    }

    [Fact]
    public void ofTwoCarsDroppedOnAHoleItsOwnStaysAndTheOtherReturns() {
      var player = hub();
      player.click("Shapes");
      var shapes = new[] { "shape1", "shape2" };
      var cars = shapes.Select(s => GameObject.Find(s).transform.GetChild(0)).ToArray();
      // Both shapes are dragged onto hole1, and exactly one car may end up resting on it.
      foreach (var shape in shapes) player.drag(shape, "hole1");
      Assert.Single(cars, car => car.position == at("hole1"));
      // Each shape's position matches its own car's, paired by index, so the car that did not fit
      // went back to its shape.
      Assert.Single(shapes, shape => at(shape) == cars[System.Array.IndexOf(shapes, shape)].position);
    }

    [Fact]
    public void aLockedPageAsksForAVideoAndAnAreaTappedTakesThePickedColour() {
      // Unlocked index 0 leaves page2 locked. Tapping it asks for a video, which here ends in the
      // connection message.
      PlayerPrefs.SetInt("mini-games-unlocked-coloring-image-index", 0);
      var player = hub();
      player.click("Coloring");
      player.click("page2");
      Assert.Contains("Check your internet connection", player.screen());
      player.click("Close");
      player.click("page1");
      player.click("red");
      player.click("area1");
      Assert.Equal(Color.red, GameObject.Find("area1").GetComponentInChildren<Renderer>().material.color);
      Assert.NotEqual(Color.red, GameObject.Find("area2").GetComponentInChildren<Renderer>().material.color);
    }

    [Fact]
    public void aPieceStaysOffAnotherSlotAndAllPiecesInTheirSlotsSolveThePuzzleForCoins() {
      // Only the first puzzle is unlocked.
      PlayerPrefs.SetInt("mini-games-unlocked-puzzle-index", 0);
      var player = hub();
      player.click("Puzzles");
      player.click("puzzle1");
      player.click("piece1");
      player.click("slot2");
      // A piece dropped on a slot that is not its own does not take that slot's position.
      Assert.NotEqual(at("slot2"), at("piece1"));
      foreach (var name in new[] { "piece1", "slot1", "piece2", "slot2" }) player.click(name);
      Assert.Equal(at("slot1"), at("piece1"));
      Assert.Contains("[retry]\n[next]", player.screen());
      // Four back taps reach a screen that shows the currency total after the solve.
      for (var i = 0; i < 4; i++) player.click("backButton(Clone)");
      Assert.Contains("_currencyText: 60", player.screen());
    }
  }
}
