using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Components.ui {
  /// <summary>The library's image: a UI Image that its components can extend.</summary>
  public class CustomImage : Image {}
}
