// Stand-in for the maker's code-generation attributes. The generator that read them is not here:
// the members it made are written by hand, as the other part of each partial type.
using System;

namespace GenerationAttributes {
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class RecordAttribute : Attribute {
    public bool ExplicitConstructor;
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class GenerateAttribute : Attribute {}
}

namespace GenerationAttributes {
  /// <summary>What the generated ToString of a record calls for collection fields.</summary>
  public static class Helpers {
    public static string enumerableToString<A>(System.Collections.Generic.IEnumerable<A> e) =>
      e == null ? "null" : string.Join(", ", e);
  }
}
