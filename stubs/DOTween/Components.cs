// Stand-in for DOTween Pro's components: DOTweenAnimation (one tween set up in the inspector, made
// when the component wakes) and DOTweenPath (moves its object along its waypoints).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core {
  public enum DOTweenAnimationType { None, Move, LocalMove, Scale, Color, Fade }
}

namespace DG.Tweening {
  /// <summary>
  /// Its tween is made on Awake, playing unless autoPlay is off, and is kept once complete, so that
  /// DORestart, DORewind and DOPlayBackwards work whenever they are called. The DO... methods control
  /// it; those that play make a new one if it was killed (DOKill). With no animation type set the
  /// tween only takes its time. Colour and fade tween the target's colour, or, with no target, that
  /// of this object's SpriteRenderer or other component with a colour.
  /// </summary>
  public class DOTweenAnimation : MonoBehaviour {
    public DOTweenAnimationType animationType;
    public Component target;
    public float delay;
    public float duration = 1;
    public Ease easeType = Ease.OutQuad;
    public LoopType loopType = LoopType.Restart;
    public int loops = 1;
    public string id = "";
    public bool isFrom;
    public bool isIndependentUpdate;
    public bool autoPlay = true;
    public Vector3 endValueV3;
    public float endValueFloat;
    public Color endValueColor = new Color(1, 1, 1, 1);
    /// <summary>Scale: tween uniformly to endValueFloat instead of to endValueV3.</summary>
    public bool optionalBool0;

    [System.NonSerialized] public Tween tween;

    void Awake() => CreateTween();

    void OnDestroy() => DOKill();

    public void CreateTween() {
      var t = makeTween();
      t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(false)
        .SetEase(easeType).SetUpdate(isIndependentUpdate);
      if (!string.IsNullOrEmpty(id)) t.SetId(id);
      t.OnKill(() => {
        if (tween == t) tween = null;
      });
      if (!autoPlay) t.Pause();
      tween = t;
    }

    Tween makeTween() {
      var tr = target ? target.transform : transform;
      switch (animationType) {
        case DOTweenAnimationType.Move: return from(tr.DOMove(endValueV3, duration));
        case DOTweenAnimationType.LocalMove: return from(tr.DOLocalMove(endValueV3, duration));
        case DOTweenAnimationType.Scale:
          return from(tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration));
        case DOTweenAnimationType.Color: return colored().DOColor(endValueColor, duration);
        case DOTweenAnimationType.Fade: return colored().DOFade(endValueFloat, duration);
        default: return DOTween.To(() => 0f, _ => {}, 1f, duration);
      }
    }

    Tween from<T1, T2, TOptions>(TweenerCore<T1, T2, TOptions> t) where TOptions : struct, Plugins.Options.IPlugOptions =>
      isFrom ? t.From() : t;

    Component colored() {
      if (target) return target;
      return (Component) GetComponent<SpriteRenderer>()
        ?? GetComponents<Component>().FirstOrDefault(c => c.GetType().GetProperty("color", BindingFlags.Public | BindingFlags.Instance)?.PropertyType == typeof(Color))
        ?? throw new System.InvalidOperationException($"DOTweenAnimation on {name}: nothing with a colour to tween");
    }

    Tween ensureTween() {
      if (tween == null || !tween.active) CreateTween();
      return tween;
    }

    public void DOPlay() => ensureTween().Play();
    public void DOPlayBackwards() => ensureTween().PlayBackwards();
    public void DOPlayForward() => ensureTween().PlayForward();
    public void DORestart() => ensureTween().Restart();
    public void DOGoto(float time, bool andPlay = false) => ensureTween().Goto(time, andPlay);
    public void DOPause() => tween?.Pause();
    public void DOTogglePause() => tween?.TogglePause();
    public void DORewind() => tween?.Rewind();
    public void DOComplete() => tween?.Complete();
    public void DOKill() => tween?.Kill();
  }

  /// <summary>Moves its object along its waypoints (from where the object is) once it wakes, if it has any.</summary>
  public class DOTweenPath : MonoBehaviour {
    public float delay;
    public float duration = 1;
    public Ease easeType = Ease.OutQuad;
    public int loops = 1;
    public LoopType loopType = LoopType.Restart;
    public string id = "";
    public PathType pathType = PathType.Linear;
    public PathMode pathMode = PathMode.Full3D;
    public bool isLocal;
    public bool isClosedPath;
    public bool autoPlay = true;
    public bool autoKill = true;
    public List<Vector3> wps = new List<Vector3>();

    [System.NonSerialized] public Tween tween;

    void Awake() {
      if (wps.Count == 0) return;
      var t = isLocal
        ? transform.DOLocalPath(wps.ToArray(), duration, pathType, pathMode)
        : transform.DOPath(wps.ToArray(), duration, pathType, pathMode);
      t.plugOptions.isClosedPath = isClosedPath;
      t.SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetEase(easeType);
      if (!string.IsNullOrEmpty(id)) t.SetId(id);
      if (!autoPlay) t.Pause();
      tween = t;
    }

    void OnDestroy() => tween?.Kill();
  }
}
