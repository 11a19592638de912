using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// A part of the game that starts later than the rest: future completes once one of the calls
  /// to tryInit succeeds.
  /// </summary>
  public interface IDelayedInitSubsystem<A> {
    string name { get; }
    Future<A> future { get; }
    /// <summary>Tries to start the subsystem if it has not started yet; true once it is up.</summary>
    bool tryInit();
  }

  /// <summary>
  /// Runs its initializer on tryInit until the initializer gives a value; a None, or an exception
  /// that is logged, leaves it to the next tryInit.
  /// </summary>
  public sealed class DelayedInitSubsystem<A> : IDelayedInitSubsystem<A> {
    public string name { get; }
    public Future<A> future { get; }
    readonly Promise<A> promise;
    readonly Fn<Option<A>> initializer;

    public DelayedInitSubsystem(string name, Fn<Option<A>> initializer) {
      this.name = name;
      this.initializer = initializer;
      future = Future<A>.async(out promise);
    }

    public bool tryInit() {
      if (future.isCompleted) return true;
      Option<A> result;
      try { result = initializer(); }
      catch (Exception e) {
        Log.d.error($"Initializing {name} failed", e);
        return false;
      }
      foreach (var a in result) {
        promise.complete(a);
        return true;
      }
      if (Log.d.isDebug()) Log.d.debug($"{name} is not ready yet");
      return false;
    }

    public override string ToString() => $"{nameof(DelayedInitSubsystem<A>)}({name}, {future})";
  }

  public static class DelayedInitSubsystem {
    public static IDelayedInitSubsystem<A> a<A>(string name, Fn<Option<A>> initializer) =>
      new DelayedInitSubsystem<A>(name, initializer);

    /// <summary>
    /// A subsystem made from another one's value: it is up as soon as the source is and the
    /// mapping gives a value, and tryInit starts the source. A mapping that gives None leaves it
    /// down for good.
    /// </summary>
    public static IDelayedInitSubsystem<B> map<A, B>(
      this IDelayedInitSubsystem<A> source, string name, Fn<A, Option<B>> mapper
    ) => new Mapped<A, B>(source, name, mapper);

    /// <summary>Up from the start, with the given value.</summary>
    public static IDelayedInitSubsystem<A> successful<A>(string name, A value) {
      var subsystem = new DelayedInitSubsystem<A>(name, () => value.some());
      subsystem.tryInit();
      return subsystem;
    }

    sealed class Mapped<A, B> : IDelayedInitSubsystem<B> {
      readonly IDelayedInitSubsystem<A> source;
      public string name { get; }
      public Future<B> future { get; }

      public Mapped(IDelayedInitSubsystem<A> source, string name, Fn<A, Option<B>> mapper) {
        this.source = source;
        this.name = name;
        future = source.future.flatMap(a => mapper(a).fold(Future.unfulfilled<B>, Future.successful));
      }

      public bool tryInit() => source.tryInit() && future.isCompleted;

      public override string ToString() => $"{nameof(DelayedInitSubsystem)}({name} from {source.name}, {future})";
    }
  }
}
