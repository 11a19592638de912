using UnityEngine;

namespace Assets.modules.util {
  /// <summary>A bubble that floats over the screen and is tapped to open what it offers.</summary>
  public class FloatingBubble : MonoBehaviour {}
}
