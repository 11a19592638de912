using System;

namespace Assets.Code.Currency {
  /// <summary>
  /// A currency's settings for levels, set on the currency module. Nothing in the game reads a
  /// member of it yet, so it holds none.
  /// </summary>
  [Serializable]
  public class LevelCurrencyData {}

  [Serializable]
  public class LevelCoinsData : LevelCurrencyData {}
}
