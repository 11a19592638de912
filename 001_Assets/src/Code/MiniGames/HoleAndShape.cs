/*
 * Pairs a shape with its target hole and checks whether a position lies within a given distance of
 * that hole.
 */
using System;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [System.Serializable]
  public sealed class HoleAndShape {
    [SerializeField] Shape _shape;
    [SerializeField] Hole _hole;

    public HoleAndShape() {}
    public HoleAndShape(Shape shape, Hole hole) {
      _shape = shape;
      _hole = hole;
    }

    public Shape shape => _shape;
    public Hole hole => _hole;

    public bool isNear(Vector3 currentPosition, float tolerance) {
      var distance = Math.Abs((currentPosition - hole.transform.position).magnitude);
      // The comparison is strict: a point 5 units away with tolerance 5 is not near.
      return distance < tolerance;
    }
  }
}
