// Stand-in for Unity's PlayerPrefs: kept in memory, and in a file when the Player names one
// (useFile), written on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class PlayerPrefs {
    static readonly Dictionary<string, string> values = new Dictionary<string, string>();
    static string file;

    /// <summary>Keeps the preferences in this file: loads it now, writes it on Save.</summary>
    public static void useFile(string path) {
      file = path;
      values.Clear();
      if (!File.Exists(path)) return;
      foreach (var line in File.ReadAllLines(path)) {
        var tab = line.IndexOf('\t');
        if (tab > 0) values[unescape(line.Substring(0, tab))] = unescape(line.Substring(tab + 1));
      }
    }

    /// <summary>
    /// This writes only when called and only after useFile has named a file; Unity also writes
    /// preferences to its own storage by itself when the application quits.
    /// </summary>
    public static void Save() {
      if (file != null) File.WriteAllLines(file, values.Select(kv => escape(kv.Key) + "\t" + escape(kv.Value)));
    }

    static string escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");

    static string unescape(string s) {
      var sb = new System.Text.StringBuilder();
      for (var i = 0; i < s.Length; i++) {
        if (s[i] == '\\' && i + 1 < s.Length) {
          var n = s[++i];
          sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
        }
        else sb.Append(s[i]);
      }
      return sb.ToString();
    }

    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteKey(string key) => values.Remove(key);
    public static void DeleteAll() => values.Clear();

    public static string GetString(string key, string defaultValue = "") =>
      values.TryGetValue(key, out var v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
    public static void SetString(string key, string value) => values[key] = "s" + value;

    public static int GetInt(string key, int defaultValue = 0) =>
      values.TryGetValue(key, out var v) && v.StartsWith("i") ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
    public static void SetInt(string key, int value) => values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);

    public static float GetFloat(string key, float defaultValue = 0) =>
      values.TryGetValue(key, out var v) && v.StartsWith("f") ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
    public static void SetFloat(string key, float value) => values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture);
  }
}
