/*
 * Recolors one weapon bar UI element. The serializable BarColor bundles an outline color and the
 * top and bottom colors of a gradient. setColor copies the outline color onto the outline image
 * and the two gradient colors onto the background.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.Components.ui;

namespace Assets.Code.Weapons {
  public class WeaponBarElement : MonoBehaviour {
    [Serializable]
    public struct BarColor {
      [SerializeField] Color _outline;
      [SerializeField] Color _gradientTop;
      [SerializeField] Color _gradientBottom;

      public Color outline { get { return _outline; } }
      public Color gradientTop { get { return _gradientTop; } }
      public Color gradientBottom { get { return _gradientBottom; } }
    }

    [NotNull] [SerializeField] GradientSimple background;
    [NotNull] [SerializeField] CustomImage outline;

    public void setColor(BarColor color) {
      outline.color = color.outline;
      background.topColor = color.gradientTop;
      background.bottomColor = color.gradientBottom;
      // Marks the background dirty only after both gradient colors are set, so a single refresh
      // picks up both changes.
      background.setAllDirty();
    }
  }
}
