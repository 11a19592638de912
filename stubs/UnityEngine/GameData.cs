// The game's data as Unity would have serialized it into the game's assets and prefabs: the data file
// that the game ships (embedded in the game's assembly as game-data.json) holds, by type name, the
// values of the serialized fields of that type's objects (and its subtypes'). Placeholders reads it into every object of
// such a type that it makes; a nested object in the data gives the values of one object of a field (its "$type" names
// the subtype of the field's type that it is, as an asset reference names its asset's type).
// Under "scene NAME" it holds the objects that the scene of that name has beside its root; under "resource PATH"
// the game's resource at that path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
  static class GameData {
    const string resource = "game-data.json";
    static Dictionary<string, JsonElement> byType;

    /// <summary>The objects that the scene of this name holds beside its root ("scene NAME" in the data).</summary>
    internal static JsonElement? scene(string name) => find($"scene {name}");

    /// <summary>The game's resource at this path, as Resources.Load finds it ("resource PATH" in the data).</summary>
    internal static JsonElement? gameResource(string path) => find($"resource {path}");

    /// <summary>A component's type by its full name.</summary>
    internal static Type componentType(string fullName) =>
      AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).First(t => t != null);

    internal static JsonElement? of(Type type) {
      for (var t = type; t != null; t = t.BaseType)
        if (find(t.Name) is JsonElement data) return data;
      return null;
    }

    static JsonElement? find(string key) {
      if (byType == null) {
        var stream = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
          .Select(a => a.GetManifestResourceStream(resource)).FirstOrDefault(s => s != null);
        if (stream == null) return null;
        using (stream) byType = JsonDocument.Parse(stream).RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value);
      }
      return byType.TryGetValue(key, out var data) ? data : (JsonElement?) null;
    }
  }
}
