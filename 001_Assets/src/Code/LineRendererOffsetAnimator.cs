/*
 * Scrolls the line renderer's material texture sideways over time at the configured speed, giving
 * the line a moving pattern.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using com.beltelor.LORVARELLib.Components.Interfaces;

namespace Assets.Code {
  public class LineRendererOffsetAnimator : MonoBehaviour, IMB_Update {
    [SerializeField, NotNull] LineRenderer lineRenderer;
    [SerializeField] float speed;

    public void Update() {
      // The x offset wraps into [0, 1): with speed 0.5 at time 3, 1.5 % 1 gives 0.5, while y stays
      // at 1.
      lineRenderer.material.mainTextureOffset = new Vector2(speed * Time.time % 1, 1);
    }
  }
}
