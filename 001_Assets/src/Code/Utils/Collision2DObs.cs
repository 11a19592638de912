using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>Tells of this object's collisions, on the step they begin and on every step they last.</summary>
  public class Collision2DObs : MonoBehaviour {
    readonly Subject<Collision2D> _collisionEnterStay = new Subject<Collision2D>();
    public IObservable<Collision2D> collisionEnterStay => _collisionEnterStay;

    void OnCollisionEnter2D(Collision2D collision) => _collisionEnterStay.push(collision);
    void OnCollisionStay2D(Collision2D collision) => _collisionEnterStay.push(collision);
  }
}
