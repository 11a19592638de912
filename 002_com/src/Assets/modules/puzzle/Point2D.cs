/*
 * A serializable grid cell compared by both integer coordinates.
 */
using System;
using UnityEngine;

namespace Assets.modules.puzzle {
  /// <summary>A cell of a puzzle's grid.</summary>
  [Serializable]
  public struct Point2D : IEquatable<Point2D> {
    [SerializeField] int _x, _y;

    public bool Equals(Point2D other) => _x == other._x && _y == other._y;
    public override bool Equals(object obj) => obj is Point2D p && Equals(p);
    /// <summary>
    /// Example: (1, 2) gives 397 ^ 2 = 399.
    /// </summary>
    public override int GetHashCode() => _x * 397 ^ _y;
  }
}
