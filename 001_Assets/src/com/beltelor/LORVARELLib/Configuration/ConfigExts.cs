using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace com.beltelor.LORVARELLib.Configuration {
  public static class ConfigExts {
    /// <summary>
    /// A missing key or a null value gives None; a value that is there must parse.
    /// </summary>
    public static Parser<A, Option<B>> opt<A, B>(this Parser<A, B> parser) => new Parser<A, Option<B>>(
      (path, a) => a == null
        ? Either<ConfigLookupError, Option<B>>.Right(F.none<B>())
        : parser.parse(path, a).mapRight(b => b.some()),
      path => Either<ConfigLookupError, Option<B>>.Right(F.none<B>())
    );
  }
}
