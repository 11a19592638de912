/*
 * Scales its object by downScale on a left-button or touch press and plays the optional clip at
 * the object's position. Release or disable puts back the scale captured in Awake.
 */
using com.beltelor.LORVARELLib.Components.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>
  /// Shrinks its object while it is pressed and plays a sound on the press; released, it gets its
  /// size back.
  /// </summary>
  public class UIDownScaleWithSound : PointerDownUp {
    [SerializeField, Tooltip("Size while pressed, relative to the rest size.")] float downScale = 0.9f;
    [SerializeField, Tooltip("Optional")] AudioClip downSound;
    [SerializeField, Range(0, 1)] float volume = 1;

    Vector3 restScale;

    protected override void Awake() {
      base.Awake();
      // Captured once, so a scale set after Awake is replaced by this one on the next press or
      // release. With downScale 0.9, a rest scale of 2 becomes 1.8 while pressed.
      restScale = transform.localScale;
    }

    public void pointerDown() {
      transform.localScale = restScale * downScale;
      if (downSound) AudioSource.PlayClipAtPoint(downSound, transform.position, volume);
    }

    public void pointerUp() => transform.localScale = restScale;

    protected override void onPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) pointerDown();
    }

    protected override void onPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) pointerUp();
    }

    public override void OnDisable() {
      base.OnDisable();
      // Without this, an object disabled while pressed would come back shrunk.
      pointerUp();
    }
  }
}
