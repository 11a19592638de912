using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class StringExts {
    /// <summary>None for null and the empty string (and, when trim is set, for blanks only).</summary>
    public static Option<string> nonEmptyOpt(this string s, bool trim = false) {
      if (s == null) return F.none<string>();
      var str = trim ? s.Trim() : s;
      return str.Length == 0 ? F.none<string>() : str.some();
    }
  }
}
