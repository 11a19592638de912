// Stand-in for Unity's scene-wide render settings (fog, ambient light), layer masks and gizmos.
// Gizmos only draw in the editor's scene view, so here they keep their colour and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

  /// <summary>Unity's defaults for a new scene; PlayerLoop.reset brings them back.</summary>
  public static class RenderSettings {
    public static bool fog { get; set; }
    public static Color fogColor { get; set; }
    public static FogMode fogMode { get; set; }
    public static float fogDensity { get; set; }
    public static float fogStartDistance { get; set; }
    public static float fogEndDistance { get; set; }
    public static Color ambientLight { get; set; }
    public static Material skybox { get; set; }

    static RenderSettings() {
      setDefaults();
      PlayerLoop.resetHooks += setDefaults;
    }

    static void setDefaults() {
      fog = false;
      fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
      fogMode = FogMode.ExponentialSquared;
      fogDensity = 0.01f;
      fogStartDistance = 0;
      fogEndDistance = 300;
      ambientLight = new Color(0.212f, 0.227f, 0.259f, 1);
      skybox = null;
    }
  }

  /// <summary>A set of layers, one bit a layer. Only Unity's built-in layers have names here.</summary>
  [Serializable]
  public struct LayerMask {
    [SerializeField] int m_Mask;

    public int value { get => m_Mask; set => m_Mask = value; }

    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

    static readonly Dictionary<int, string> builtIn = new Dictionary<int, string> {
      { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
    };

    public static string LayerToName(int layer) => builtIn.TryGetValue(layer, out var n) ? n : "";

    public static int NameToLayer(string layerName) {
      foreach (var kv in builtIn) if (kv.Value == layerName) return kv.Key;
      return -1;
    }

    public static int GetMask(params string[] layerNames) {
      var mask = 0;
      foreach (var n in layerNames) {
        var layer = NameToLayer(n);
        if (layer != -1) mask |= 1 << layer;
      }
      return mask;
    }
  }

  public static class Gizmos {
    public static Color color { get; set; } = Color.white;

    static Gizmos() => PlayerLoop.resetHooks += () => color = Color.white;

    public static void DrawLine(Vector3 from, Vector3 to) {}
    public static void DrawRay(Vector3 from, Vector3 direction) {}
    public static void DrawWireCube(Vector3 center, Vector3 size) {}
    public static void DrawCube(Vector3 center, Vector3 size) {}
    public static void DrawWireSphere(Vector3 center, float radius) {}
    public static void DrawSphere(Vector3 center, float radius) {}
  }
}
