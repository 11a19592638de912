/*
 * Holds the serialized UI parts of one purchase button, which BuyCurrencyDialogBinding fills with
 * IAP data and listens to for clicks.
 */
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Shop {
  public class BuyCurrencyButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] Text _amount;
    [SerializeField, NotNull] Text _price;
    [SerializeField, NotNull] Text _additionalCurrencyForFree;
    /// <summary>
    /// Optional; when present, it stays visible only for IAPs that disable ads, and only until ads
    /// are actually disabled.
    /// </summary>
    [SerializeField, NotNull] UnityOptionTransform _noAdsIconOpt;

    public UIClickForwarder button => _button;
    public Text amount => _amount;
    public Text price => _price;
    public Text additionalCurrencyForFree => _additionalCurrencyForFree;
    public UnityOptionTransform noAdsIconOpt => _noAdsIconOpt;
  }
}
