using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>
  /// An object of a config document. The getters throw <see cref="ConfigFetchException"/> when the
  /// key is missing or its value does not parse; eitherGet returns the error instead.
  /// </summary>
  public interface IConfig {
    ConfigPath scope { get; }
    Either<ConfigLookupError, A> eitherGet<A>(string key, Parser<object, A> parser);
    A get<A>(string key, Parser<object, A> parser);
    /// <summary>None when the key is missing or null; a value that is there must parse.</summary>
    Option<A> optGet<A>(string key, Parser<object, A> parser);
  }

  public static class IConfigExts {
    public static bool getBool(this IConfig cfg, string key) => cfg.get(key, boolParser);
    public static int getInt(this IConfig cfg, string key) => cfg.get(key, intParser);
    public static uint getUInt(this IConfig cfg, string key) => cfg.get(key, uintParser);
    public static float getFloat(this IConfig cfg, string key) => cfg.get(key, floatParser);
    public static FRange getFRange(this IConfig cfg, string key) => cfg.get(key, fRangeParser);
    public static List<A> getList<A>(this IConfig cfg, string key, Parser<object, A> parser) =>
      cfg.get(key, listParser(parser));

    public static Either<ConfigLookupError, float> eitherFloat(this IConfig cfg, string key) =>
      cfg.eitherGet(key, floatParser);
  }
}
