using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>Covers the screen while a scene loads, with the game's logo and a spinning wheel.</summary>
  public class LoadingCoverBinding : MonoBehaviour {
    [SerializeField, NotNull] GameObject _logo, _spinningWheel;

    public class Init {
      readonly LoadingCoverBinding backing;

      public Init(LoadingCoverBinding backing) {
        this.backing = backing;
      }

      public void startedLoading(bool showLogo, bool showSpinningWheel = true) {
        backing._logo.SetActive(showLogo);
        backing._spinningWheel.SetActive(showSpinningWheel);
        backing.gameObject.SetActive(true);
      }

      public void finishedLoading() => backing.gameObject.SetActive(false);
    }
  }
}
