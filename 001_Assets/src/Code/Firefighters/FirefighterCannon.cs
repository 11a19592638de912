using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Firefighters {
  /// <summary>
  /// A firefighter's water cannon. Its range is a trigger: the first burning fire in it, ahead of
  /// the firefighter, is its target, and while the cannon is on, its water puts that fire out.
  /// </summary>
  public class FirefighterCannon : MonoBehaviour, IMB_FixedUpdate {
    readonly List<Collider2D> inRange = new List<Collider2D>();
    Rigidbody2D body;
    bool facingRight, on;

    public Collider2D activeTarget =>
      inRange.Find(c =>
        c && c.gameObject.activeInHierarchy && c.GetComponentInParent<FirefighterFire>().burning
        && (c.transform.position.x - body.position.x) * (facingRight ? 1 : -1) >= 0
      );

    public void init(Rigidbody2D body, bool facingRight) {
      this.body = body;
      this.facingRight = facingRight;
    }

    public void enableCannon(bool on) => this.on = on;

    void OnTriggerEnter2D(Collider2D collider) {
      if (collider.GetComponentInParent<FirefighterFire>()) inRange.Add(collider);
    }

    void OnTriggerExit2D(Collider2D collider) => inRange.Remove(collider);

    public void FixedUpdate() {
      var target = activeTarget;
      if (on && target) target.GetComponentInParent<FirefighterFire>().douse(Time.fixedDeltaTime);
    }
  }
}
