using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The banner that offers all of the game's content in one purchase, which also removes the ads.</summary>
  public class BuyAllBanner : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    [SerializeField, NotNull] GameObject _noAds;

    public UIClickForwarder clickForwarder => _clickForwarder;

    /// <summary>Hides the mark that says the purchase also removes the ads, once they are gone.</summary>
    public void disableNoAds() => _noAds.SetActive(false);
  }
}
