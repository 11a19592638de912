// Stand-in for the maker's remote config server, which serves the game's settings as JSON
// documents: it never answers, so the game goes on with the settings it has (the last ones it kept,
// else its built-in defaults).
using System;

namespace ConfigServer {
  public static class RemoteConfigServer {
    public const string BASE_URL = "https://configs.beltelor.com";

    /// <summary>Asks for the document at the path; neither the document nor an error ever comes.</summary>
    public static void Fetch(string path, Action<string> onDocument, Action<string> onError) {}
  }
}
