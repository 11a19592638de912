/*
 * Pairs a car part with an optional colour as a value, equal only when both the part and the
 * colour match, so that duplicate pairs collapse in the accessory and part-model hash sets.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>A car part in one of its colours; None for a part that has no colours.</summary>
  public struct BindingWithColor<A> : IEquatable<BindingWithColor<A>> where A : CarPartBinding {
    public readonly A binding;
    public readonly Option<Color> color;

    public BindingWithColor(A binding, Option<Color> color) {
      this.binding = binding;
      this.color = color;
    }

    /// <summary>
    /// The static Equals compares the bindings without calling a member on a null one.
    /// </summary>
    public bool Equals(BindingWithColor<A> other) => Equals(binding, other.binding) && color.Equals(other.color);
    public override bool Equals(object obj) => obj is BindingWithColor<A> other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(binding, color);

    public override string ToString() => $"{nameof(BindingWithColor<A>)}({binding}, {color})";
  }
}
