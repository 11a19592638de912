/*
 * Connects the partner SDK to the game's interfaces. Configs are read from a string dictionary of
 * remote values, and each mediation call builds a new RelianceMediation. Typed reads all go
 * through one parse step that first looks up the raw string and then tries a parser. A missing key
 * and an unreadable value therefore both come back as Left with a message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Reliance;

namespace com.beltelor.ObroVia.reliance.components {
  public sealed class RelianceAPI : IRelianceAPI {
    public IRelianceConfigs configs { get; }

    public RelianceAPI(IRelianceConfigs configs) { this.configs = configs; }

    /// <summary>Reads the remote values that the SDK has.</summary>
    public static RelianceAPI create() => new RelianceAPI(new RelianceConfigs(RelianceSDK.RemoteConfig));

    public IRelianceMediation mediation(IRxVal<OperationMode> mode, LORVARELAnalytics analytics) =>
      new RelianceMediation(mode, analytics);
  }

  public sealed class RelianceConfigs : IRelianceConfigs {
    readonly IReadOnlyDictionary<string, string> values;

    public RelianceConfigs(IReadOnlyDictionary<string, string> values) { this.values = values; }

    public Either<string, string> getString(string key) =>
      values.TryGetValue(key, out var value)
        ? Either<string, string>.Right(value)
        : Either<string, string>.Left($"Remote value '{key}' is not set");

    /// <summary>
    /// The raw string is trimmed before parsing, but the error message shows it untrimmed. A
    /// missing key's Left passes through unchanged.
    /// </summary>
    Either<string, A> parse<A>(string key, string typeName, Fn<string, Option<A>> parser) =>
      getString(key).flatMap(s => parser(s.Trim()).fold(
        () => Either<string, A>.Left($"Remote value '{key}' = '{s}' is not a {typeName}"),
        Either<string, A>.Right
      ));

    /// <summary>
    /// Accepts 1, 0, true and false, the words in any case. Anything else, such as "yes", is Left.
    /// </summary>
    public Either<string, bool> parseBool(string key) =>
      parse(key, "bool", s =>
        s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? true.some()
        : s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase) ? false.some()
        : F.none<bool>()
      );

    /// <summary>
    /// A leading sign is allowed, and the invariant culture keeps parsing the same on every device.
    /// </summary>
    public Either<string, int> parseInt(string key) =>
      parse(key, "int", s => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v.some() : F.none<int>());

    /// <summary>
    /// NumberStyles.None allows digits only, so "-1" and "+5" are Left, as is any value above
    /// uint.MaxValue.
    /// </summary>
    public Either<string, uint> parseUInt(string key) =>
      parse(key, "uint", s => uint.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out var v) ? v.some() : F.none<uint>());

    public Either<string, float> parseFloat(string key) =>
      parse(key, "float", s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v.some() : F.none<float>());
  }
}
