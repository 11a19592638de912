using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.MoreGames {
  /// <summary>The place of one promoted game: its logo, its title and, for an ad, the ad label.</summary>
  public class GamePlaceBinding : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] RawImage _logo;
    [SerializeField, NotNull] Text _title;
    [SerializeField, NotNull] Text _adLabel;

    public UIClickForwarder button => _button;
    public RawImage logo => _logo;
    public Text title => _title;
    public Text adLabel => _adLabel;

    /// <summary>A game's logo, shown by its image once the texture has loaded.</summary>
    public sealed class GameLogo {
      public readonly Future<Texture2D> textureFtr;

      public GameLogo(RawImage image, Future<Texture2D> textureFtr) {
        this.textureFtr = textureFtr;
        textureFtr.onComplete(texture => {
          if (image) image.texture = texture;
        });
      }
    }

    public sealed class Init {
      public readonly GamePlaceBinding backing;
      public readonly GameLogo gameLogo;

      public Init(GamePlaceBinding backing, GameLogo gameLogo) {
        this.backing = backing;
        this.gameLogo = gameLogo;
      }

      public GameObject gameObject => backing.gameObject;
      public Transform transform => backing.transform;
    }
  }
}
