/*
 * Drives health UI from a reactive hit-point value, treating the highest value seen as maximum
 * health; each init drops the previous subscription, raises onMaxHealthUpdate when the value
 * exceeds the maximum, then always calls onHealthUpdate.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Code.Screens.PlayUI {
  public abstract class HealthBinding : MonoBehaviour {
    Option<ISubscription> lastSub = Option<ISubscription>.None;
    protected uint maxHealth = 0;

    public void init(IRxVal<uint> hp) {
      lastSub.each(_ => _.unsubscribe());
      lastSub = hp.subscribe(gameObject, _hp => {
        // maxHealth is never reset, so after a new init it keeps the earlier maximum; values 10,
        // 7, 12 give maximum 10, then 12.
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
