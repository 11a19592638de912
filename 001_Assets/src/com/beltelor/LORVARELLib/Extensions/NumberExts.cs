using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class NumberExts {
    public static int toIntClamped(this uint a) => a > int.MaxValue ? int.MaxValue : (int) a;
    public static int toIntClamped(this long a) => a > int.MaxValue ? int.MaxValue : a < int.MinValue ? int.MinValue : (int) a;
    public static uint toUIntClamped(this int a) => a < 0 ? 0u : (uint) a;
    public static uint toUIntClamped(this long a) => a < 0 ? 0u : a > uint.MaxValue ? uint.MaxValue : (uint) a;
  }

  public static class UnityValueExts {
    public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
    public static Vector3 withX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);
    public static Vector3 withY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
    public static Vector3 withZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);
    public static Vector2 withX(this Vector2 v, float x) => new Vector2(x, v.y);
    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);
  }
}
