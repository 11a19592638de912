/*
 * Turns its object about the z axis every frame that rotate is true. A left-button or touch press
 * sets rotate, and release or disable clears it.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>Spins its object while it is pressed (or while rotate is set), and stops when released.</summary>
  public class UIRotation : PointerDownUp, IMB_Update {
    [SerializeField, Tooltip("Degrees a second, clockwise when positive.")] float speed = 360;

    public bool rotate { get; set; }

    public void Update() {
      // Unscaled time keeps it spinning while Time.timeScale is 0. The minus sign turns a positive
      // speed clockwise: 360 over a 0.5 s frame turns it 180 degrees clockwise.
      if (rotate) transform.Rotate(0, 0, -speed * Time.unscaledDeltaTime);
    }

    protected override void onPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) rotate = true;
    }

    protected override void onPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) rotate = false;
    }

    public override void OnDisable() {
      base.OnDisable();
      rotate = false;
    }
  }
}
