/*
 * Holds a single console whose command list is rebuilt on every show. show clears the list and
 * invokes onShow, and each handler adds its commands through a registrar whose prefix becomes the
 * command's group. run then executes matching commands from the list as it stood after the last
 * show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>
  /// The developers' debug console. Whoever wants commands in it adds them when it is shown
  /// (onShow); showing it collects them, running one logs what it returns.
  /// </summary>
  public sealed class DConsole {
    public static readonly DConsole instance = new DConsole();

    public delegate void OnShow(DConsole console);
    public event OnShow onShow;

    public sealed class Command {
      public readonly string group, name;
      public readonly Act run;

      public Command(string group, string name, Act run) {
        this.group = group;
        this.name = name;
        this.run = run;
      }

      public override string ToString() => $"{group}/{name}";
    }

    readonly List<Command> _commands = new List<Command>();
    public IReadOnlyList<Command> commands => _commands;

    DConsole() {}

    /// <summary>Collects the commands anew from the onShow handlers.</summary>
    public void show() {
      // Clearing first keeps commands from earlier shows from piling up. Before any show the list
      // is empty and run finds nothing.
      _commands.Clear();
      onShow?.Invoke(this);
    }

    public DConsoleRegistrar registrarFor(string prefix) => new DConsoleRegistrar(this, prefix);

    internal void add(string group, string name, Act run) => _commands.Add(new Command(group, name, run));

    public void run(string group, string name) {
      // Every command with that group and name runs, so a name registered twice runs twice. No
      // match does nothing.
      foreach (var c in _commands.Where(c => c.group == group && c.name == name)) c.run();
    }
  }

  public sealed class DConsoleRegistrar {
    readonly DConsole console;
    readonly string prefix;

    public DConsoleRegistrar(DConsole console, string prefix) {
      this.console = console;
      this.prefix = prefix;
    }

    public void register(string name, Act run) => console.add(prefix, name, run);

    /// <summary>
    /// run is called only when the command runs, and its result goes to the log at info level.
    /// </summary>
    public void register<A>(string name, Fn<A> run) =>
      register(name, () => Log.d.info($"[DConsole] {prefix}/{name} = {run()}"));

    /// <summary>
    /// The name gets a trailing question mark: registerToggle("music", rx) adds "music?", which
    /// flips rx each time it runs.
    /// </summary>
    public void registerToggle(string name, IRxRef<bool> rx) =>
      register($"{name}?", () => rx.value = !rx.value);

    public void registerEnumOpt<A>(string name, IRxRef<Option<A>> rx, IEnumerable<A> values) {
      register($"{name} = None", () => rx.value = F.none<A>());
      // values is enumerated once, at registration, giving one command per value after the one
      // that sets None.
      foreach (var a in values) register($"{name} = {a}", () => rx.value = a.some());
    }
  }
}
