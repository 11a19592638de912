using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.Interfaces {
  // Unity's messages as interfaces, so that a MonoBehaviour says which ones it takes.
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_OnDisable { void OnDisable(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
  public interface IMB_OnValidate { void OnValidate(); }
  public interface IMB_OnDrawGizmosSelected { void OnDrawGizmosSelected(); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D collider); }
}
