/*
 * Wraps a CurrencyTransferBinding prefab in a serializable type that fields can hold.
 */
using System;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Currency {
  [Serializable]
  public class CurrencyTransferBindingPrefab : TagPrefab<CurrencyTransferBinding> {}
}
