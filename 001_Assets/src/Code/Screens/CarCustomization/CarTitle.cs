/*
 * Pairs a UI Text with its GradientSimple, both set through Unity serialization and exposed only
 * through read-only getters.
 */
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.CarCustomization {
  [System.Serializable]
  public class CarTitleOpt : UnityOption<CarTitle> {}

  [System.Serializable]
  public class CarTitle {
    /// <summary>
    /// NotNull only informs code analyzers; an unassigned field still stays null at runtime.
    /// </summary>
    [SerializeField, NotNull] Text _text;
    [SerializeField, NotNull] GradientSimple _gradient;
    
    public Text text => _text;
    public GradientSimple gradient => _gradient;
  }
}
