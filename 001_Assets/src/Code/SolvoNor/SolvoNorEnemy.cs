/*
 * Enemy target whose UI health bar fill is set to currentHealth / hitPoints after each base hit.
 */
using Assets.Code.Transformers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.SolvoNor {
  public class SolvoNorEnemy : Target {
    [SerializeField] [NotNull] private Image healthBar;

    public void hit(float damage) {
      base.hit(damage);
      healthBar.fillAmount = currentHealth / hitPoints;
    }
  }
}
