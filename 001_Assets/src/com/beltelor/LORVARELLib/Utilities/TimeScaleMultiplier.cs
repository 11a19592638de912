using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>
  /// Multiplies Unity's time scale while active; the time scale is the product of all the active
  /// multipliers (1 when none is active).
  /// </summary>
  public sealed class TimeScaleMultiplier {
    static readonly List<TimeScaleMultiplier> activeMultipliers = new List<TimeScaleMultiplier>();

    public readonly float multiplier;
    bool _active;

    TimeScaleMultiplier(float multiplier) { this.multiplier = multiplier; }

    public static TimeScaleMultiplier a(float multiplier, bool active) =>
      new TimeScaleMultiplier(multiplier) { active = active };

    public bool active {
      get => _active;
      set {
        if (_active == value) return;
        _active = value;
        if (value) activeMultipliers.Add(this); else activeMultipliers.Remove(this);
        var scale = 1f;
        foreach (var m in activeMultipliers) scale *= m.multiplier;
        Time.timeScale = scale;
      }
    }

    public override string ToString() => $"{nameof(TimeScaleMultiplier)}({multiplier}, active: {_active})";
  }
}
