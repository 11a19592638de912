/*
 * Defines consumable purchases that grant a serialized base amount plus a bonus amount of virtual
 * currency. The two empty subclasses only tell coins apart from premium currency.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace com.beltelor.ObroVia.Purchases {
  [Serializable]
  [AdvancedInspector(editInChildren: true)]
  public abstract class VirtualCurrencyIAP : ConsumableIAP {
    /// <summary>
    /// FormerlySerializedAs keeps data saved under the old field name "amount".
    /// </summary>
    [SerializeField, FormerlySerializedAs("amount")] private int _amount = 0;
    public int amount => _amount;
    
    [SerializeField, FormerlySerializedAs("extraAmount")] private int _extraAmount = 0;
    public int extraAmount => _extraAmount;

    /// <summary>
    /// For example, amount 100 and extraAmount 20 give 120.
    /// </summary>
    public int totalAmount => amount + extraAmount;

    public override string ToString() => 
      $"{nameof(VirtualCurrencyIAP)}({uniqueId}, {amount}+{extraAmount}={totalAmount})";
  }
  
  [Serializable]
  [AdvancedInspector(editInChildren: true)]
  public class VirtualCoinsIAP : VirtualCurrencyIAP {}
  
  [Serializable]
  [AdvancedInspector(editInChildren: true)]
  public class VirtualPremiumCurrencyIAP : VirtualCurrencyIAP {}
}
