using System;
using System.IO;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A file system path.</summary>
  public struct PathStr : IEquatable<PathStr> {
    public readonly string path;

    public PathStr(string path) { this.path = path; }

    /// <summary>The last part of the path: "videos/promo.mp4" gives "promo.mp4".</summary>
    public string basename => Path.GetFileName(path);

    public bool Equals(PathStr other) => path == other.path;
    public override bool Equals(object obj) => obj is PathStr p && Equals(p);
    public override int GetHashCode() => path?.GetHashCode() ?? 0;
    public override string ToString() => path;
  }
}
