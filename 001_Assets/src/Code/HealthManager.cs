using System;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  /// <summary>The car's health on a level: hits take it, down to 0, where the car dies; a revive fills it again.</summary>
  public class HealthManager {
    readonly uint maxHealth;
    readonly IRxRef<uint> _currentHealth;
    readonly Action onDeath;

    public IRxVal<uint> currentHealth => _currentHealth;

    public HealthManager(uint maxHealth, Action onDeath) {
      this.maxHealth = maxHealth;
      this.onDeath = onDeath;
      _currentHealth = RxRef.a(maxHealth);
    }

    /// <summary>A dead car takes no more hits; the hit that takes the last health kills it.</summary>
    public void damage(uint amount) {
      var health = _currentHealth.value;
      if (health == 0) return;
      _currentHealth.value = amount >= health ? 0 : health - amount;
      if (_currentHealth.value == 0) onDeath();
    }

    public void revive() => _currentHealth.value = maxHealth;
  }
}
