using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>The component on a screen's root object; its nested Init is the screen that is shown.</summary>
  public abstract class ScreenBehaviour : MonoBehaviour {}
}
