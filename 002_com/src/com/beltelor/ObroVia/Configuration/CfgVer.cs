using System;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>The name of a game config's shape, e.g. "fkrs-4"; a new shape gets a new name.</summary>
  public struct CfgVer : IEquatable<CfgVer> {
    public readonly string value;

    public CfgVer(string value) {
      this.value = value;
    }

    public bool Equals(CfgVer other) => value == other.value;
    public override bool Equals(object obj) => obj is CfgVer v && Equals(v);
    public override int GetHashCode() => value == null ? 0 : value.GetHashCode();
    public override string ToString() => $"{nameof(CfgVer)}({value})";
  }

  /// <summary>A revision of the values within one <see cref="CfgVer"/>.</summary>
  public struct CfgSubVer : IEquatable<CfgSubVer>, IComparable<CfgSubVer> {
    public readonly uint value;

    public CfgSubVer(uint value) {
      this.value = value;
    }

    public int CompareTo(CfgSubVer other) => value.CompareTo(other.value);
    public bool Equals(CfgSubVer other) => value == other.value;
    public override bool Equals(object obj) => obj is CfgSubVer v && Equals(v);
    public override int GetHashCode() => (int) value;
    public override string ToString() => $"{nameof(CfgSubVer)}({value})";
  }
}
