using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Transformers {
  /// <summary>What projectiles and attacks hit: it has hit points, and dies, destroyed, when they run out.</summary>
  public abstract class Target : MonoBehaviour, IMB_Start {
    [SerializeField] protected float hitPoints = 100;

    readonly Promise<Unit> deadP;
    public readonly Future<Unit> dead;

    protected float currentHealth { get; private set; }

    protected Target() => dead = Future<Unit>.async(out deadP);

    public void Start() => currentHealth = hitPoints;

    /// <summary>Hits on a dead target are not counted.</summary>
    public void hit(float damage) {
      if (currentHealth <= 0) return;
      currentHealth = Mathf.Max(0, currentHealth - damage);
      if (currentHealth > 0) return;
      deadP.complete(F.unit);
      Destroy(gameObject);
    }
  }
}
