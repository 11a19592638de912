using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.BlockBar {
  /// <summary>A block bar of gradients: lit blocks take the enabled colours, the others the disabled ones.</summary>
  public class GradientSimpleBlockBar : BlockBar<GradientSimple> {
    [SerializeField] Color _enabledTop = Color.white, _enabledBottom = Color.white;
    [SerializeField] Color _disabledTop = new Color(0.5f, 0.5f, 0.5f), _disabledBottom = new Color(0.5f, 0.5f, 0.5f);

    public new class Init : BlockBar<GradientSimple>.Init {
      public Init(GradientSimpleBlockBar backing) : base(backing) {
        foreach (var e in backing.elements) {
          e.enabled.subscribe(tracker, enabled => {
            e.element.topColor = enabled ? backing._enabledTop : backing._disabledTop;
            e.element.bottomColor = enabled ? backing._enabledBottom : backing._disabledBottom;
            e.element.setAllDirty();
          });
        }
      }

      /// <summary>
      /// Lights the share of the blocks that progress, from 0 to 1, has fully reached: 0.55 of 10
      /// blocks lights 5.
      /// </summary>
      public void setProgress(float progress) =>
        // The small margin keeps float error from putting out a block that is exactly reached.
        setEnabledCount(Mathf.FloorToInt(Mathf.Clamp01(progress) * backing.elements.Length + 1e-4f));
    }
  }
}
