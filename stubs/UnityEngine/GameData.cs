// The game's data as Unity would have serialized it into the game's assets and prefabs: the data file
// that the game ships (embedded in the game's assembly as game-data.json) holds, by type name, the
// values of the serialized fields of that type's objects (and its subtypes'). Placeholders reads it into every object of
// such a type that it makes; a nested object in the data gives the values of one object of a field ("$type" names the
// field's subtype that the object is, as an asset reference names its asset's type); a scene's name gives the values
// of the component that its root is asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
  static class GameData {
    const string resource = "game-data.json";
    static Dictionary<string, JsonElement> byType;

    internal static JsonElement? of(Type type) {
      for (var t = type; t != null; t = t.BaseType)
        if (named(t.Name) is JsonElement data) return data;
      return null;
    }

    /// <summary>The values given under a name: a type's, or a scene's for the root of that scene.</summary>
    internal static JsonElement? named(string name) {
      if (byType == null) {
        var stream = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
          .Select(a => a.GetManifestResourceStream(resource)).FirstOrDefault(s => s != null);
        if (stream == null) return null;
        using (stream) byType = JsonDocument.Parse(stream).RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value);
      }
      return byType.TryGetValue(name, out var data) ? data : null;
    }
  }
}
