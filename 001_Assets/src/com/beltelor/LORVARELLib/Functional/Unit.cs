/*
 * A type with a single meaningful value: every Unit equals every other, hashes to 0 and prints as
 * "()", so it fits where a type argument is required but nothing needs to be carried.
 */
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit : IEquatable<Unit> {
    public static readonly Unit instance = new Unit();

    public bool Equals(Unit other) => true;
    public override bool Equals(object obj) => obj is Unit;
    public override int GetHashCode() => 0;
    public override string ToString() => "()";
    public static bool operator ==(Unit a, Unit b) => true;
    public static bool operator !=(Unit a, Unit b) => false;
  }
}
