using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The object in the main scene that the screens are under.</summary>
  public class ScreensBinding : MonoBehaviour {
    /// <summary>A screen built for one world, whose subscriptions for it end when that world's screens are torn down.</summary>
    public interface IWorldBoundedScreen {
      void disposeWorldBoundedScreen();
    }
  }
}
