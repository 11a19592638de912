/*
 * Tracks whether the left pointer button is held on this UI element, counting overlapping presses
 * so the reactive isDown flag turns false only once every press has been released.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIDownUp : PointerDownUp, IMB_OnDisable {
    private int downs = 0;
    private readonly IRxRef<bool> _isDownRx = RxRef.a(false);
    public bool isDown { get { return _isDownRx.value; } }

    protected override void onPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) {
        downs++;
        _isDownRx.value = true;
      }
    }

    protected override void onPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) {
        downs--;
        // Clamping at zero keeps an unmatched release, such as one arriving after OnDisable reset
        // the count, from driving the counter negative.
        if (downs <= 0) {
          downs = 0;
          _isDownRx.value = false;
        }
      }
    }

    /// <summary>
    /// Disabling clears the flag and count, because a release that happens while disabled would
    /// otherwise leave isDown stuck true.
    /// </summary>
    public override void OnDisable() {
      base.OnDisable();
      _isDownRx.value = false;
      downs = 0;
    }
  }
}
