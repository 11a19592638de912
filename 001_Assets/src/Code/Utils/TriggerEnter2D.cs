/*
 * Forwards each 2D trigger enter on this object to subscribers of triggerEnter by pushing the
 * entering collider through a private subject.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>Tells of every collider that enters this object's trigger.</summary>
  public class TriggerEnter2D : MonoBehaviour, IMB_OnTriggerEnter2D {
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public IObservable<Collider2D> triggerEnter => _triggerEnter;

    public void OnTriggerEnter2D(Collider2D collider) => _triggerEnter.push(collider);
  }
}
