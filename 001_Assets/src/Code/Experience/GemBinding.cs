/*
 * Exposes a gem's serialized transform, number text and prefab through read-only properties, so
 * callers can read these references but cannot replace them.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Experience {
  public class GemBinding : MonoBehaviour {
    [SerializeField, NotNull] Transform _gemTransform;
    [SerializeField, NotNull] Text _number;
    [SerializeField, NotNull] Transform _gemPrefab;

    public Transform gemTransform { get { return _gemTransform; } }
    public Text number { get { return _number; } }
    public Transform gemPrefab { get { return _gemPrefab; } }
  }
}
