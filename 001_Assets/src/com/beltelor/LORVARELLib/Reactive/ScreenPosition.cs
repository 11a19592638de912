using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Reactive {
  /// <summary>A point on the screen in pixels, from its bottom left corner, as the pointer gives it.</summary>
  public struct ScreenPosition : IEquatable<ScreenPosition> {
    public readonly Vector2 value;

    public ScreenPosition(Vector2 value) { this.value = value; }

    public bool Equals(ScreenPosition other) => value == other.value;
    public override bool Equals(object obj) => obj is ScreenPosition p && Equals(p);
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => $"{nameof(ScreenPosition)}({value.x}, {value.y})";
  }
}
