using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>The logos that the loader shows one after the other before the game's own logo.</summary>
  [CreateAssetMenu(menuName = "Game/Splash Screen Logos")]
  public class SplashScreenLogos : ScriptableObject {
    [SerializeField, NotNull] GameObject[] _logos = new GameObject[0];

    public GameObject[] logos => _logos;
  }
}
