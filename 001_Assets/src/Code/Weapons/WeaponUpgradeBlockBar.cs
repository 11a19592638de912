/*
 * A block bar of weapon bar elements driven by a reactive RefreshData value. RefreshData is a
 * value type that compares field by field: lit count, active color and inactive color. Init colors
 * each element with the active or inactive color of the current value and sets how many elements
 * are enabled whenever the value changes.
 */
using System;
using com.beltelor.LORVARELLib.Components.BlockBar;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using static UnityEngine.Debug;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeBlockBar : BlockBar<WeaponBarElement> {
    public struct RefreshData : IEquatable<RefreshData> {
      public readonly int activeElements;
      public readonly WeaponBarElement.BarColor active;
      public readonly WeaponBarElement.BarColor inactive;

      public RefreshData(int activeElements, WeaponBarElement.BarColor active, WeaponBarElement.BarColor inactive) {
        this.activeElements = activeElements;
        this.active = active;
        this.inactive = inactive;
      }

      public override string ToString() =>
        $"RefreshData(activeElements: {activeElements}, active: {active}, inactive: {inactive})";

      /// <summary>
      /// Folds each field in with the multiplier 397. The unchecked block lets the multiplication
      /// wrap on overflow instead of throwing.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          hashCode = (hashCode * 397) ^ activeElements;
          hashCode = (hashCode * 397) ^ active.GetHashCode();
          hashCode = (hashCode * 397) ^ inactive.GetHashCode();
          return hashCode;
        }
      }
      public bool Equals(RefreshData other) =>
        activeElements == other.activeElements && active.Equals(other.active) && inactive.Equals(other.inactive);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        // Null and objects of any other type are not equal; a boxed RefreshData is unboxed and
        // compared field by field.
        return obj is RefreshData && Equals((RefreshData) obj);
      }

      public static bool operator ==(RefreshData left, RefreshData right) => left.Equals(right);
      public static bool operator !=(RefreshData left, RefreshData right) => !left.Equals(right);
    }

    public class Init : BlockBar<WeaponBarElement>.Init {
      public Init(WeaponUpgradeBlockBar backing, IRxVal<RefreshData> refresh) : base(backing) {
        // Colors come from refresh.value when the callback runs, not from a captured copy, so each
        // element gets the latest active or inactive color.
        refresh.subscribeToRefresh(backing.elements, (el, active) =>
          el.setColor(active ? refresh.value.active : refresh.value.inactive));
        refresh.subscribe(backing.gameObject, r => setEnabledCount(r.activeElements));
      }
    }
  }
}
