/*
 * Vectors are value types, so each method returns a changed copy and leaves the caller's vector as
 * it was, which allows chains such as v.withX(1).withZ(2).
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  /// <summary>Copies of a vector with one component replaced.</summary>
  public static class VectorExts {
    public static Vector3 withX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);
    public static Vector3 withY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
    public static Vector3 withZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);
    public static Vector2 withX(this Vector2 v, float x) => new Vector2(x, v.y);
    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);
  }
}
