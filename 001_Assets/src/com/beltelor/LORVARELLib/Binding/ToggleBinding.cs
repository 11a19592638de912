using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Binding {
  /// <summary>A clickable toggle that shows one object when on and another when off.</summary>
  public class ToggleBinding : MonoBehaviour {
    [Header("Optional")] public GameObject whenEnabled;
    [Header("Optional")] public GameObject whenDisabled;

    /// <summary>An unassigned object is skipped; the other one is still set.</summary>
    public virtual void setEnabled(bool enabled) {
      if (whenEnabled) whenEnabled.SetActive(enabled);
      if (whenDisabled) whenDisabled.SetActive(!enabled);
    }

    public IObservable<Unit> uiClick => gameObject.uiClick();
  }
}
