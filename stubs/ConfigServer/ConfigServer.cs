// Stand-in for the maker's remote config server, which serves the game's settings as JSON
// documents: it serves the document at a path from the folder that the KIDS_CARS_CONFIG_DIR
// environment variable names. With no folder set, or no document at the path, it answers an error,
// so the game goes on with the settings it has (the last ones it kept, else its built-in defaults).
using System;
using System.IO;

namespace ConfigServer {
  public static class RemoteConfigServer {
    public const string FOLDER_VARIABLE = "KIDS_CARS_CONFIG_DIR";

    /// <summary>Answers the document at the path, or an error when the folder or the document is not there.</summary>
    public static void Fetch(string path, Action<string> onDocument, Action<string> onError) {
      var folder = Environment.GetEnvironmentVariable(FOLDER_VARIABLE);
      if (string.IsNullOrEmpty(folder)) {
        onError($"no config folder: {FOLDER_VARIABLE} is not set");
        return;
      }
      var file = Path.Combine(folder, path);
      if (File.Exists(file)) onDocument(File.ReadAllText(file));
      else onError($"no document at {file}");
    }
  }
}
