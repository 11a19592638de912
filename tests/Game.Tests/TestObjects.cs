using System.Reflection;

namespace Game.Tests {
  /// <summary>Sets the serialized fields that a scene or an asset would have set.</summary>
  static class TestObjects {
    public static A with<A>(this A obj, string field, object value) {
      for (var t = obj.GetType(); t != null; t = t.BaseType) {
        var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
        if (f == null) continue;
        f.SetValue(obj, value);
        return obj;
      }
      throw new System.ArgumentException($"{obj.GetType()} has no field {field}");
    }
  }
}
