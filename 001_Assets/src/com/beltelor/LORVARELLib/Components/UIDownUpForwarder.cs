using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>
  /// Tells when its object gets pressed (the first finger or the left button goes down) and
  /// released (the last one lifts, or the object is disabled while pressed).
  /// </summary>
  public class UIDownUpForwarder : PointerDownUp {
    readonly Subject<Unit> _onDown = new Subject<Unit>();
    readonly Subject<Unit> _onUp = new Subject<Unit>();
    int downs;

    public IObservable<Unit> onDown => _onDown;
    public IObservable<Unit> onUp => _onUp;
    public bool isDown => downs > 0;

    protected override void onPointerDown(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left) return;
      downs++;
      if (downs == 1) _onDown.push(F.unit);
    }

    protected override void onPointerUp(PointerEventData eventData) {
      // A release without a press here (one that began before a disable) is ignored.
      if (eventData.button != PointerEventData.InputButton.Left || downs == 0) return;
      downs--;
      if (downs == 0) _onUp.push(F.unit);
    }

    public override void OnDisable() {
      base.OnDisable();
      // Releases do not arrive while disabled, so a held press ends here.
      if (downs == 0) return;
      downs = 0;
      _onUp.push(F.unit);
    }
  }
}
