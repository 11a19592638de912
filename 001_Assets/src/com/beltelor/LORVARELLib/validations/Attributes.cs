using System;

namespace com.beltelor.LORVARELLib.validations {
  // Field checks that the object validator runs over serialized data.

  /// <summary>The collection in this field must hold at least one element.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute {}

  /// <summary>This field must reference an asset or prefab, never an object of a scene.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class DontAllowSceneObjectAttribute : Attribute {}

  /// <summary>This string field holds an id that is unique among its objects.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class UniqueGuidAttribute : Attribute {}
}
