using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.reliance {
  /// <summary>
  /// Remote values from the reliance partner's config, by key. Each lookup gives the value or an
  /// error text: the key is missing or its value is not of the asked type.
  /// </summary>
  public interface IRelianceConfigs {
    Either<string, bool> parseBool(string key);
    Either<string, int> parseInt(string key);
    Either<string, uint> parseUInt(string key);
    Either<string, float> parseFloat(string key);
  }
}
