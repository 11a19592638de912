/*
 * Serialized references for the rewarded-ad coin button, exposed read-only so
 * BuyCoinsDialogBinding can handle clicks, set its enabled state and write the reward amount.
 */
using JetBrains.Annotations;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Shop {
  public class CurrencyForRewardedAdButtonBinding : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _clickForwarded;
    /// <summary>
    /// BuyCoinsDialogBinding enables this only when ads are not disabled and a rewarded ad is
    /// Available.
    /// </summary>
    [SerializeField, NotNull] ToggleBinding _buttonToggle;
    [SerializeField, NotNull] Text _currencyRewardOnEnabled;
    [SerializeField, NotNull] Text _currencyRewardOnDisabled;

    public UIClickForwarder clickForwarded => _clickForwarded;
    public ToggleBinding buttonToggle => _buttonToggle;
    public Text currencyRewardOnEnabled => _currencyRewardOnEnabled;
    public Text currencyRewardOnDisabled => _currencyRewardOnDisabled;
  }
}
