using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.animations {
  /// <summary>
  /// Pulses the scale of its object around the scale it had when enabled; disabled, it puts that
  /// scale back.
  /// </summary>
  public class SinusoidScale : MonoBehaviour, IMB_OnEnable, IMB_Update, IMB_OnDisable {
    [SerializeField, Tooltip("Largest change, relative to the rest scale.")] float amplitude = 0.05f;
    [SerializeField, Tooltip("Seconds for one pulse.")] float period = 1;

    Vector3 restScale;
    float startTime;

    public void OnEnable() {
      restScale = transform.localScale;
      startTime = Time.time;
    }

    public void Update() {
      var phase = period > 0 ? (Time.time - startTime) / period : 0;
      transform.localScale = restScale * (1 + amplitude * Mathf.Sin(phase * 2 * Mathf.PI));
    }

    public void OnDisable() => transform.localScale = restScale;
  }
}
