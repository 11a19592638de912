// The Player's console: start the game, then type the name (or text) of what to tap; "wait N" runs
// N seconds of game time; "where NAME" tells where it is; "touch A B" makes two objects meet as
// Unity's physics would tell them; "drag A B" presses the finger on A, moves it to B and lifts it;
// "hold NAME" keeps the finger down on it until "release NAME"; "type NAME TEXT" types into an input field; "console" opens the debug console, as
// its hidden gesture would on a device, and lists its commands; "console GROUP/NAME" runs one; "quit" ends. Player preferences are
// kept in a file between runs.
using System;
using System.IO;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using UnityEngine;

namespace Player {
  static class Program {
    static void Main(string[] args) {
      var prefs = Environment.GetEnvironmentVariable("PLAYER_PREFS")
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".kids-cars-prefs");
      PlayerPrefs.useFile(prefs);
      var session = new Session();
      session.start(typeof(Assets.Code.Init.Loader));
      while (true) {
        Console.WriteLine("---- screen ----");
        Console.Write(session.screen());
        Console.Write("> ");
        var line = Console.ReadLine()?.Trim();
        if (line == null || line == "quit") break;
        if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), out var seconds)) PlayerLoop.runFor(seconds);
        else if (line.StartsWith("where ")) Console.WriteLine(session.path(line.Substring(6)) ?? "Nothing by that name.");
        else if (line == "console") {
          DConsole.instance.show();
          foreach (var command in DConsole.instance.commands) Console.WriteLine($"  {command}");
        }
        else if (line.StartsWith("console ") && line.IndexOf('/') > 8) {
          var slash = line.IndexOf('/');
          DConsole.instance.show();
          DConsole.instance.run(line.Substring(8, slash - 8), line.Substring(slash + 1));
          PlayerLoop.runFor(Session.settleSeconds);
        }
        else if (line.StartsWith("hold ") || line.StartsWith("release ")) {
          if (!session.hold(line.Substring(line.IndexOf(' ') + 1), line.StartsWith("hold "))) Console.WriteLine("Nothing by that name.");
        }
        else if (line.StartsWith("touch ") && line.Split(' ') is var names && names.Length == 3) {
          if (!session.touch(names[1], names[2])) Console.WriteLine($"'{names[1]}' and '{names[2]}' cannot touch.");
        }
        else if (line.StartsWith("drag ") && line.Split(' ') is var ends && ends.Length == 3) {
          if (!session.drag(ends[1], ends[2])) Console.WriteLine($"Nothing to drag from '{ends[1]}' to '{ends[2]}'.");
        }
        else if (line.StartsWith("type ") && line.Split(' ', 3) is var typed && typed.Length == 3) {
          if (!session.type(typed[1], typed[2])) Console.WriteLine($"No input field at '{typed[1]}'.");
        }
        else if (line.Length > 0 && !session.click(line)) Console.WriteLine($"Nothing takes a tap at '{line}'.");
        PlayerPrefs.Save();
      }
      PlayerPrefs.Save();
    }
  }
}
