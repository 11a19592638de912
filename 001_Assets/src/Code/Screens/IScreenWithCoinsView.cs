using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>A screen that shows the currency views over it, each while its flag is true.</summary>
  public interface IScreenWithCoinsView {
    IRxVal<bool> coinsViewEnabled { get; }
    IRxVal<bool> expViewEnabled { get; }
    IRxVal<bool> premiumCurrencyViewEnabled { get; }
  }
}
