/*
 * Closed, serializable UnityOption subclasses, one per value type, let Unity store each as a field
 * that converts implicitly to Option.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELLib.unity_serialization {
  // Closed UnityOption types for values that many components serialize.
  [Serializable] public class UnityOptionFloat : UnityOption<float> {}
  [Serializable] public class UnityOptionVector2 : UnityOption<Vector2> {}
  [Serializable] public class UnityOptionVector3 : UnityOption<Vector3> {}
  [Serializable] public class UnityOptionUIntArray : UnityOption<uint[]> {}
  [Serializable] public class UnityOptionDuration : UnityOption<Duration> {}
  /// <summary>
  /// For these references the flag alone decides Some, even when the reference is unassigned.
  /// </summary>
  [Serializable] public class UnityOptionGameObject : UnityOption<GameObject> {}
  [Serializable] public class UnityOptionTransform : UnityOption<Transform> {}
}
