/*
 * Shows one of two optional objects according to an enabled flag, and exposes clicks on this game
 * object as an observable stream.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class ToggleBinding : MonoBehaviour {
    [Header("Optional")] public GameObject whenEnabled;
    [Header("Optional")] public GameObject whenDisabled;

    /// <summary>
    /// Either object may be left unassigned, since Unity's null check skips it, so setting only one
    /// still toggles correctly.
    /// </summary>
    public virtual void setEnabled(bool enabled) {
      if (whenEnabled) whenEnabled.SetActive(enabled);
      if (whenDisabled) whenDisabled.SetActive(!enabled);
    }

    public IObservable<Unit> uiClick => gameObject.uiClick();
  }
}
