using UnityEngine;

namespace com.beltelor.LORVARELLib.Components {
  class DestroyAfter : MonoBehaviour {
    public float delay = 1;

    // Start is optimisation - OnEnable can be called multiple times, Start is called only once.
    // ReSharper disable once UnusedMember.Local
    internal void Start() {
      // The countdown starts at Start, not at instantiation. The delay is in seconds.
      Destroy(gameObject, delay);
    }
  }
}
