/*
 * Two serializable inclusive ranges, Range of ints and FRange of floats, each keeping its ends as
 * given with no check that from is at most to. FRange.by walks from 'from' in fixed steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>Inclusive range of ints.</summary>
  [Serializable]
  public struct Range : IEquatable<Range> {
    [SerializeField] int _from, _to;
    public int from => _from;
    public int to => _to;

    public Range(int min, int max) {
      _from = min;
      _to = max;
    }

    /// <summary>
    /// Both ends are included; when from is greater than to, no value is contained.
    /// </summary>
    public bool contains(int value) => value >= _from && value <= _to;
    public bool Equals(Range other) => _from == other._from && _to == other._to;
    public override bool Equals(object obj) => obj is Range r && Equals(r);
    public override int GetHashCode() => HashCode.Combine(_from, _to);
    public override string ToString() => $"({_from} to {_to})";
  }

  /// <summary>Range of floats from 'from' to 'to', both inclusive.</summary>
  [Serializable]
  public struct FRange : IEquatable<FRange> {
    [SerializeField] float _from, _to;
    public float from => _from;
    public float to => _to;

    public FRange(float from, float to) {
      _from = from;
      _to = to;
    }

    /// <summary>Steps from 'from' to 'to' (inclusive), 'step' apart.</summary>
    public IEnumerable<float> by(float step) {
      // The step/1000 tolerance keeps the last value despite float error, so (0 to 1).by(0.1f)
      // yields 11 values, from 0 to about 1. The step must be positive for the loop to end when
      // from ≤ to.
      for (var i = 0; _from + i * step <= _to + step / 1000; i++) yield return _from + i * step;
    }

    public bool Equals(FRange other) => _from.Equals(other._from) && _to.Equals(other._to);
    public override bool Equals(object obj) => obj is FRange r && Equals(r);
    public override int GetHashCode() => HashCode.Combine(_from, _to);
    public override string ToString() => $"({_from} to {_to})";
  }
}
