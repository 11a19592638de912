/*
 * Holds inspector-assigned references to a coin purchase button's click forwarder and its three
 * text labels, exposing each through a read-only property for other code to use.
 */
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class BuyCoinsButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] Text _amount;
    [SerializeField, NotNull] Text _price;
    [SerializeField, NotNull] Text _additionalCoinsForFree;

    public UIClickForwarder button => _button;
    public Text amount => _amount;
    public Text price => _price;
    public Text additionalCoinsForFree => _additionalCoinsForFree;
  }
}
