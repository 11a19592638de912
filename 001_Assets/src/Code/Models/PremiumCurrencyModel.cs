/*
 * Keeps gems as a CurrencyModel saved under the "gems" pref key, with saved and shown values.
 */
namespace Assets.Code.Models {
  /// <summary>The player's gems.</summary>
  public class PremiumCurrencyModel : CurrencyModel {
    public const string PREF_KEY = "gems";

    public PremiumCurrencyModel() : base(PREF_KEY) {}
  }
}
