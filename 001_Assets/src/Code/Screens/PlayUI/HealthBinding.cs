using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Code.Screens.PlayUI {
  public abstract class HealthBinding : MonoBehaviour {
    Option<ISubscription> lastSub = Option<ISubscription>.None;
    protected uint maxHealth = 0;

    /// <summary>
    /// Calling again drops the previous subscription, so only the latest hp source drives the bar.
    /// </summary>
    public void init(IRxVal<uint> hp) {
      lastSub.each(_ => _.unsubscribe());
      lastSub = hp.subscribe(gameObject, _hp => {
        // The maximum is the highest hp ever seen and never decreases, so it is raised before
        // onHealthUpdate uses it.
        if (maxHealth < _hp) {
          maxHealth = _hp;
          onMaxHealthUpdate(_hp);
        }
        onHealthUpdate(_hp);
      }).some();
    }

    public abstract void setActive(bool active);
    protected abstract void onHealthUpdate(uint hp);

    protected virtual void onMaxHealthUpdate(uint hp) {}
  }

  [Serializable] public class UnityOptionHealthBinding : UnityOption<HealthBinding> {}
}
