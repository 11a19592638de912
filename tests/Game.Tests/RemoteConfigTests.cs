/*
 * Runs the game against config documents placed in a temporary folder that the served-config
 * environment variable points at. Whatever the game loads comes from files each case writes.
 * Dispose clears the variable and deletes the folder after each case.
 */
using System;
using System.IO;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using ConfigServer;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class RemoteConfigTests : IDisposable {
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public RemoteConfigTests() {
      PlayerLoop.reset();
      Environment.SetEnvironmentVariable(RemoteConfigServer.FOLDER_VARIABLE, folder);
    }

    public void Dispose() {
      Environment.SetEnvironmentVariable(RemoteConfigServer.FOLDER_VARIABLE, null);
      Directory.Delete(folder, true);
    }

    /// <summary>
    /// Writes the document under the given relative path, creating its folders, then starts the
    /// game and taps through the first-start prompts.
    /// </summary>
    Player.Session start(string path, string document) {
      Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
      File.WriteAllText(Path.Combine(folder, path), document);
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect" }) player.click(name);
      return player;
    }

    [Fact]
    public void aServedGameConfigSetsTheStartScreensMiniGamesButton() {
      var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "fkrs-config.json"));
      // The packaged game config, with its mini-games button setting changed to large; only the
      // large button may appear.
      var player = start("fkrs-4/6.json", json.Replace("\"small-and-world\"", "\"large\""));
      Assert.Contains("[_buttonPrefabLarge(Clone)]", player.screen());
      Assert.DoesNotContain("_buttonPrefabSmall", player.screen());
    }

    [Fact]
    public void withTheServedRateLinkRateUsAsksAndOpensTheLinkAndKeepsTheAnswer() {
      var opened = "";
      // Keeps the last Open URL log message, which is where an opened link shows up.
      void log(string message, string _, LogType __) { if (message.StartsWith("[Application] Open URL: ")) opened = message; }
      var player = start("lorvarel.json", "{ \"links\": { \"rate\": \"market://details?id=kids.cars\" } }");
      DConsole.instance.show();
      DConsole.instance.run("DialogFactory", "Show RateUs");
      PlayerLoop.runFor(.5f);
      Assert.Contains("_text: Hello", player.screen());
      // The dialog's opening lines play over time; after two more seconds, a tap moves it on.
      PlayerLoop.runFor(2);
      player.click("dialogPosSmall");
      player.click("Yes");
      Assert.Contains("_text: Do you want to rate this game?", player.screen());
      // Listens only around the tap that opens the link, and unsubscribes in finally so the
      // handler never outlives this case.
      Application.logMessageReceived += log;
      try { player.click("Yes"); }
      finally { Application.logMessageReceived -= log; }
      Assert.EndsWith("market://details?id=kids.cars", opened);
      Assert.Contains("_text: Thank you!", player.screen());
      player.click("Close");
      Assert.DoesNotContain("Thank you!", player.screen());
      // The answer is kept in the stored key rate-us-completed.
      Assert.Equal(1, PlayerPrefs.GetInt("rate-us-completed"));
    }
  }
}
