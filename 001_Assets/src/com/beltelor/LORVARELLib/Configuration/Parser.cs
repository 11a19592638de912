using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  public partial class Config {
    /// <summary>
    /// Turns a value found at a path into a B or an error that names the path. It also says what a
    /// missing key gives: an error, unless the parser was made optional with opt().
    /// </summary>
    public sealed class Parser<A, B> {
      readonly Fn<ConfigPath, A, Either<ConfigLookupError, B>> _parse;
      readonly Fn<ConfigPath, Either<ConfigLookupError, B>> _parseMissing;

      public Parser(
        Fn<ConfigPath, A, Either<ConfigLookupError, B>> parse,
        Fn<ConfigPath, Either<ConfigLookupError, B>> parseMissing
      ) {
        _parse = parse;
        _parseMissing = parseMissing;
      }

      public Parser(Fn<ConfigPath, A, Either<ConfigLookupError, B>> parse)
        : this(parse, path => ConfigLookupError.keyNotFound(path)) {}

      public Either<ConfigLookupError, B> parse(ConfigPath path, A a) => _parse(path, a);
      public Either<ConfigLookupError, B> parseMissing(ConfigPath path) => _parseMissing(path);

      public Parser<A, C> map<C>(Fn<ConfigPath, B, C> f) => new Parser<A, C>(
        (path, a) => parse(path, a).mapRight(b => f(path, b)),
        path => parseMissing(path).mapRight(b => f(path, b))
      );

      public Parser<A, C> map<C>(Fn<B, C> f) => map((_, b) => f(b));

      public Parser<A, C> flatMap<C>(Fn<ConfigPath, B, Either<ConfigLookupError, C>> f) => new Parser<A, C>(
        (path, a) => parse(path, a).flatMapRight(b => f(path, b)),
        path => parseMissing(path).flatMapRight(b => f(path, b))
      );

      /// <summary>None from the function is an error that names the value it could not take.</summary>
      public Parser<A, C> flatMap<C>(Fn<ConfigPath, B, Option<C>> f) => flatMap((path, b) =>
        f(path, b).toRight(ConfigLookupError.invalidValue(path, $"can't parse {ConfigLookupError.describe(b)}"))
      );

      /// <summary>
      /// Like map, but the function may throw: a failing typed getter inside it gives its own error
      /// (with the path of the failing key), any other exception an error at this path.
      /// </summary>
      public Parser<A, C> flatMapTry<C>(Fn<ConfigPath, B, C> f) => flatMap((path, b) => {
        try {
          return Either<ConfigLookupError, C>.Right(f(path, b));
        }
        catch (ConfigFetchException e) {
          return e.error;
        }
        catch (Exception e) {
          return ConfigLookupError.fromException(path, e);
        }
      });

      public override string ToString() => $"{nameof(Parser<A, B>)}<{typeof(A).Name}, {typeof(B).Name}>";
    }
  }
}
