using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween.path {
  /// <summary>Straight lines through points, walked at a constant speed.</summary>
  public sealed class Vector3Path {
    readonly Vector3[] points;
    /// <summary>How far along the path each point lies.</summary>
    readonly float[] distances;
    public readonly float length;

    public Vector3Path(IEnumerable<Vector3> points) {
      this.points = points.ToArray();
      if (this.points.Length == 0) throw new ArgumentException("A path needs at least one point", nameof(points));
      distances = new float[this.points.Length];
      for (var i = 1; i < this.points.Length; i++)
        distances[i] = distances[i - 1] + Vector3.Distance(this.points[i - 1], this.points[i]);
      length = distances[distances.Length - 1];
    }

    /// <summary>The point at this fraction of the path's length; fractions beyond 0..1 go on along the end lines.</summary>
    public Vector3 evaluate(float percentage) {
      if (points.Length == 1 || length <= 0) return points[0];
      var at = percentage * length;
      var i = 1;
      while (i < points.Length - 1 && distances[i] < at) i++;
      var segment = distances[i] - distances[i - 1];
      var t = segment > 0 ? (at - distances[i - 1]) / segment : 1;
      return Vector3.LerpUnclamped(points[i - 1], points[i], t);
    }

    public override string ToString() => $"{nameof(Vector3Path)}({points.Length} points, {nameof(length)}: {length})";
  }
}
