// Stand-in for DOTween's shortcut extensions: tweens of a Transform's position, scale and path, of
// renderers' and materials' colours, and (DOTween's UI module) of UI graphics' colour and alpha.
// The UI shortcuts take any Component and tween its public `color` (or, for fades, `alpha` when it
// has one, as a CanvasGroup does), so they don't depend on how the UI stand-in is written.
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  public static class ShortcutExtensions {
    static TweenerCore<Vector3, Vector3, VectorOptions> vector(
      Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration,
      AxisConstraint axis = AxisConstraint.None, bool snapping = false
    ) {
      var t = DOTween.To(getter, setter, endValue, duration).SetTarget(target);
      t.plugOptions.axisConstraint = axis;
      t.plugOptions.snapping = snapping;
      return t;
    }

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
      vector(target, () => target.position, v => target.position = v, endValue, duration, AxisConstraint.None, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
      vector(target, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), duration, AxisConstraint.X, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
      vector(target, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
      vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, AxisConstraint.None, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
      vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, AxisConstraint.X, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
      vector(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, AxisConstraint.Y, snapping);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
      vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
      target.DOScale(new Vector3(endValue, endValue, endValue), duration);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
      vector(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0, 0), duration, AxisConstraint.X);

    public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
      vector(target, () => target.localScale, v => target.localScale = v, new Vector3(0, endValue, 0), duration, AxisConstraint.Y);

    /// <summary>Along the waypoints, starting from where the target is when the tween starts, at an even speed.</summary>
    public static TweenerCore<Vector3, Path, PathOptions> DOPath(
      this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
      PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null
    ) => pathTween(target, () => target.position, v => target.position = v, path, duration, pathType, pathMode, resolution, false);

    /// <summary>
    /// DOPath and DOLocalPath both ignore gizmoColor here. In DOTween it sets the colour of the
    /// path that is drawn in the editor's Scene view.
    /// </summary>
    public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(
      this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
      PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null
    ) => pathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, pathMode, resolution, true);

    static TweenerCore<Vector3, Path, PathOptions> pathTween(
      Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration,
      PathType pathType, PathMode pathMode, int resolution, bool local
    ) {
      var t = TweenRunner.add(new TweenerCore<Vector3, Path, PathOptions>(
        getter, setter, new Path(pathType, waypoints, resolution), duration, PathPlugin.instance
      )).SetTarget(target);
      t.plugOptions.mode = pathMode;
      t.plugOptions.useLocalPosition = local;
      return t;
    }

    internal static TweenerCore<Color, Color, ColorOptions> color(
      object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, bool alphaOnly
    ) {
      var t = DOTween.To(getter, setter, endValue, duration).SetTarget(target);
      t.plugOptions.alphaOnly = alphaOnly;
      return t;
    }

    public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
      color(target, () => target.color, c => target.color = c, endValue, duration, false);

    public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
      color(target, () => target.color, c => target.color = c, new Color(0, 0, 0, endValue), duration, true);

    public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration) =>
      color(target, () => target.color, c => target.color = c, endValue, duration, false);

    public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration) =>
      color(target, () => target.color, c => target.color = c, new Color(0, 0, 0, endValue), duration, true);
  }

  /// <summary>
  /// DOTween's UI module has typed overloads, for CanvasGroup, Graphic, Image and others. Here a
  /// single Component overload looks up the property by reflection when it is called. If a
  /// component has neither a writable float alpha nor a writable Color color, the call still
  /// compiles, then throws ArgumentException from colorProperty when the tween is created.
  /// </summary>
  public static class DOTweenModuleUI {
    /// <summary>Fades the component's alpha (a CanvasGroup's), or else its colour's alpha (a Graphic's).</summary>
    public static Tweener DOFade(this Component target, float endValue, float duration) {
      var alpha = target.GetType().GetProperty("alpha", BindingFlags.Public | BindingFlags.Instance);
      if (alpha != null && alpha.PropertyType == typeof(float) && alpha.CanWrite)
        return DOTween.To(() => (float) alpha.GetValue(target), a => alpha.SetValue(target, a), endValue, duration).SetTarget(target);
      var color = colorProperty(target);
      return ShortcutExtensions.color(
        target, () => (Color) color.GetValue(target), c => color.SetValue(target, c), new Color(0, 0, 0, endValue), duration, true
      );
    }

    public static Tweener DOColor(this Component target, Color endValue, float duration) {
      var color = colorProperty(target);
      return ShortcutExtensions.color(
        target, () => (Color) color.GetValue(target), c => color.SetValue(target, c), endValue, duration, false
      );
    }

    static PropertyInfo colorProperty(Component target) {
      var p = target.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance);
      if (p == null || p.PropertyType != typeof(Color) || !p.CanWrite)
        throw new ArgumentException($"DOTween: {target.GetType().Name} has no colour to tween");
      return p;
    }
  }

  /// <summary>Builds the target's path when the tween starts and gives the point at each eased fraction of it.</summary>
  sealed class PathPlugin : TweenPlugin<Vector3, Path, PathOptions> {
    internal static readonly PathPlugin instance = new PathPlugin();

    internal override Path fromGetter(TweenerCore<Vector3, Path, PathOptions> t, Vector3 current) {
      t.endValue.build(current, t.plugOptions.isClosedPath);
      return t.endValue;
    }

    internal override Vector3 evaluate(TweenerCore<Vector3, Path, PathOptions> t, float eased) => t.endValue.point(eased);
  }
}

namespace DG.Tweening.Plugins.Core.PathCore {
  /// <summary>
  /// A path from a start point through waypoints (and back to the start when closed), straight or a
  /// Catmull-Rom curve. Points along it are found by length, so a tween moves along it at an even speed.
  /// </summary>
  public class Path {
    public PathType type;
    public int subdivisionsXSegment;
    public Vector3[] wps;
    public float length;

    Vector3[] points;
    bool closed;
    readonly List<Vector3> samples = new List<Vector3>();
    readonly List<float> distances = new List<float>();

    public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment) {
      this.type = type;
      wps = (Vector3[]) waypoints.Clone();
      this.subdivisionsXSegment = Math.Max(1, subdivisionsXSegment);
    }

    internal void build(Vector3 start, bool isClosedPath) {
      closed = isClosedPath;
      var list = new List<Vector3> { start };
      list.AddRange(wps);
      if (closed) list.Add(start);
      points = list.ToArray();
      samples.Clear();
      distances.Clear();
      length = 0;
      for (var i = 0; i < points.Length - 1; i++)
      for (var k = 0; k < subdivisionsXSegment; k++)
        addSample(segmentPoint(i, (float) k / subdivisionsXSegment));
      addSample(points[points.Length - 1]);
    }

    void addSample(Vector3 p) {
      if (samples.Count > 0) length += Vector3.Distance(samples[samples.Count - 1], p);
      samples.Add(p);
      distances.Add(length);
    }

    Vector3 segmentPoint(int i, float t) {
      Vector3 p1 = points[i], p2 = points[i + 1];
      if (type == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, t);
      var n = points.Length;
      var p0 = i > 0 ? points[i - 1] : closed ? points[n - 2] : p1;
      var p3 = i + 2 < n ? points[i + 2] : closed ? points[1] : p2;
      float t2 = t * t, t3 = t2 * t;
      return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
    }

    /// <summary>The point at this fraction (0..1) of the path's length; past 1 (Incremental loops) it goes round again.</summary>
    internal Vector3 point(float fraction) {
      if (samples.Count == 0) return Vector3.zero;
      if (fraction > 1) fraction -= (float) Math.Ceiling(fraction) - 1;
      var at = Mathf.Clamp01(fraction) * length;
      var i = distances.BinarySearch(at);
      if (i >= 0) return samples[i];
      i = ~i;
      if (i >= samples.Count) return samples[samples.Count - 1];
      if (i == 0) return samples[0];
      var span = distances[i] - distances[i - 1];
      return Vector3.LerpUnclamped(samples[i - 1], samples[i], span > 0 ? (at - distances[i - 1]) / span : 0);
    }
  }
}
