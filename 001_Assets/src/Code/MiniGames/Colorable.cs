/*
 * Paints every configured renderer entry with one color, so a single call recolors a whole object.
 */
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MiniGames {
  public class Colorable : MonoBehaviour {
    [SerializeField, NotNull, NonEmpty] 
    Screens.ColoringScreenBinding.UnityEitherRenderers[] renderers;

    public void setColor(Color color) {
      foreach (var either in renderers) {
        var value = either.value;
        // Left entries take the color through their material, right entries take it directly.
        if (value.isLeft) value.__unsafeGetLeft.material.color = color;
        else value.__unsafeGetRight.color = color;
      }
    }
  }
}
