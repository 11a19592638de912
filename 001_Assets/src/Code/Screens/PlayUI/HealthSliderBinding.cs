/*
 * Shows health as slider fill equal to hp over the highest hp seen, for example 30 of 40 gives
 * 0.75.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Screens.PlayUI {
  public class HealthSliderBinding : HealthBinding {
    [SerializeField, NotNull] Slider _slider;

    public override void setActive(bool active) => gameObject.SetActive(active);

    protected override void onHealthUpdate(uint hp) => _slider.value = hp * 1f / maxHealth;
  }
}
