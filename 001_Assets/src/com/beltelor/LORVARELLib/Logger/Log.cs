/*
 * Loggers filter messages by a minimum level and write through the Unity console. The extension
 * methods only fix the level, and the error overloads fold an exception or a context object into
 * the message text. Log.d is one shared default that starts at INFO, and its level can be changed
 * through the setter.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Logger {
  public interface ILog {
    Log.Level level { get; set; }
    bool willLog(Log.Level l);
    void log(Log.Level l, object message);
  }

  public static class ILogExts {
    public static bool isDebug(this ILog log) => log.willLog(Log.Level.DEBUG);
    public static bool isInfo(this ILog log) => log.willLog(Log.Level.INFO);
    public static bool isWarn(this ILog log) => log.willLog(Log.Level.WARN);
    public static void debug(this ILog log, object message) => log.log(Log.Level.DEBUG, message);
    public static void info(this ILog log, object message) => log.log(Log.Level.INFO, message);
    public static void warn(this ILog log, object message) => log.log(Log.Level.WARN, message);
    public static void error(this ILog log, object message) => log.log(Log.Level.ERROR, message);
    public static void error(this ILog log, string message, Exception ex) =>
      log.log(Log.Level.ERROR, $"{message}\n{ex}");
    /// <summary>An error about the given object.</summary>
    public static void error(this ILog log, object message, UnityEngine.Object context) =>
      log.log(Log.Level.ERROR, $"{message} (context: {context})");
  }

  public static class Log {
    public enum Level : byte { NONE = 10, DEBUG = 20, INFO = 30, WARN = 40, ERROR = 50 }

    public static class Level_ {
      /// <summary>
      /// Reads a level from one byte: 30 gives INFO, 31 gives None because no level has that value;
      /// writing stores the enum's byte.
      /// </summary>
      public static readonly ISerializedRW<Level> rw =
        SerializedRW.byte_.map(b => Enum.IsDefined(typeof(Level), b) ? ((Level) b).some() : F.none<Level>(), l => (byte) l);
    }

    /// <summary>The default logger: it writes through Unity's console.</summary>
    public static readonly ILog d = new UnityLog(Level.INFO);

    public static ILog @default => d;
  }

  public sealed class UnityLog : ILog {
    public Log.Level level { get; set; }

    public UnityLog(Log.Level level) { this.level = level; }

    /// <summary>
    /// NONE is the lowest number, so without the second test it would pass everything; with it,
    /// NONE silences all. At INFO, DEBUG (20) is dropped and WARN (40) passes.
    /// </summary>
    public bool willLog(Log.Level l) => l >= level && level != Log.Level.NONE;

    public void log(Log.Level l, object message) {
      if (!willLog(l)) return;
      var line = $"[{l}] {message}";
      // Errors and warnings use the matching Unity calls so the console shows their severity; each
      // line is prefixed like [WARN].
      if (l >= Log.Level.ERROR) UnityEngine.Debug.LogError(line);
      else if (l >= Log.Level.WARN) UnityEngine.Debug.LogWarning(line);
      else UnityEngine.Debug.Log(line);
    }
  }
}
