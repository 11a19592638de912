/*
 * Teleports a body-layer object that enters this trigger to the target's position and, when the
 * option holds a velocity, gives it to every Rigidbody2D under that object.
 */
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using GenerationAttributes;
using com.beltelor.LORVARELLib.Extensions;
using unity_setting_handles;

namespace Assets.Code.Cars {
  class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {
    [SerializeField] Transform target;
    [SerializeField] UnityOptionVector2 setVelocityTo;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (collision.gameObject.layer == (int) Layers.Body) {
        var body = collision.attachedRigidbody;
        // Colliders without an attached Rigidbody2D are ignored.
        if (!body) return;
        var go = body.gameObject;
        go.transform.position = target.position;
        
        // An empty option yields nothing, so velocities stay as they were.
        foreach (var velocity in setVelocityTo.value) {
          // This includes the object's own Rigidbody2D.
          foreach (var rb in go.GetComponentsInChildren<Rigidbody2D>()) {
            rb.velocity = velocity;
          }
        }
      }
    }
  }
}
