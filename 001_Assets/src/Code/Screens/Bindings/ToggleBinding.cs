using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class ToggleBinding : MonoBehaviour {
    [Header("Optional")] public GameObject whenEnabled;
    [Header("Optional")] public GameObject whenDisabled;

    /// <summary>
    /// Each assigned object is set independently, so leaving one unassigned still drives the other;
    /// with both assigned exactly one is active.
    /// </summary>
    public virtual void setEnabled(bool enabled) {
      if (whenEnabled) whenEnabled.SetActive(enabled);
      if (whenDisabled) whenDisabled.SetActive(!enabled);
    }

    public IObservable<Unit> uiClick => gameObject.uiClick();
  }
}
