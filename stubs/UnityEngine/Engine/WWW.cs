// Stand-in for Unity's WWW and WWWForm. This program reaches no servers: a request ends at once with
// an error and no data, as one to a host that does not answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
  public class WWWForm {
    readonly List<(string name, string value)> fields = new List<(string, string)>();

    public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

    public Dictionary<string, string> headers =>
      new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

    public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
      fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(f.value))
    ));
  }

  public class WWW : CustomYieldInstruction, IDisposable {
    public WWW(string url) : this(url, (byte[]) null) {}
    public WWW(string url, WWWForm form) : this(url, form?.data) {}
    public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) {}

    public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
      this.url = url;
      error = $"Cannot connect to destination host ({url})";
      Debug.Log($"[WWW] {(postData == null ? "GET" : "POST")} {url}: {error}");
    }

    public string url { get; }
    public string error { get; }
    public bool isDone => true;
    public float progress => 1;
    public string text => "";
    public byte[] bytes => new byte[0];
    /// <summary>
    /// Each read builds a new blank 8x8 texture; Unity's fallback texture for data that is not an
    /// image is also 8x8 but shows a question mark.
    /// </summary>
    public Texture2D texture => new Texture2D(8, 8);
    public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();
    public override bool keepWaiting => !isDone;
    public void Dispose() {}
  }
}
