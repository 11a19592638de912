using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>Whether any collider that the filter lets in is inside this object's trigger.</summary>
  public class Trigger2DStay : MonoBehaviour {
    readonly HashSet<Collider2D> inside = new HashSet<Collider2D>();
    System.Fn<Collider2D, bool> filter = _ => true;

    public bool triggerActive => inside.Count > 0;

    public Trigger2DStay withFilter(System.Fn<Collider2D, bool> filter) {
      this.filter = filter;
      return this;
    }

    void OnTriggerEnter2D(Collider2D collider) {
      if (filter(collider)) inside.Add(collider);
    }

    void OnTriggerExit2D(Collider2D collider) => inside.Remove(collider);
  }
}
