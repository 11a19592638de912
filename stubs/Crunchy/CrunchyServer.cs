// Stand-in for Crunchy, the maker's own analytics server: events are accepted and dropped.
using System.Collections.Generic;

namespace Crunchy {
  public static class CrunchyServer {
    public const string URL = "https://crunchy.beltelor.com/events";

    public static void Post(string url, IReadOnlyDictionary<string, string> fields) {}
  }
}
