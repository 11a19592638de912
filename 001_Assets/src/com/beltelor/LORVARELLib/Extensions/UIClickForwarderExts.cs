using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class UIClickForwarderExts {
    /// <summary>The clicks on the object, through its UIClickForwarder (added if it has none).</summary>
    public static IObservable<Unit> uiClick(this GameObject go) {
      var forwarder = go.GetComponent<UIClickForwarder>();
      return (forwarder ? forwarder : go.AddComponent<UIClickForwarder>()).onClick;
    }

    public static IObservable<Unit> uiClick(this Component c) => c.gameObject.uiClick();
  }
}
