using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// A part's prefab that the customization puts on a car, with the colours the part comes in.
  /// </summary>
  public abstract class CarPartBinding : CarPartSpritesBase {
    [SerializeField, NotNull] string _uniqueIdentifier = "";
    [SerializeField, NotNull] Color[] _colors = new Color[0];

    /// <summary>
    /// Names the part in every saved value about it; it stays the same when the prefab is renamed.
    /// </summary>
    public string uniqueIdentifier => _uniqueIdentifier;
    /// <summary>Each colour is a part of its own to unlock; a part without colours keeps its own look.</summary>
    public Color[] colors => _colors;
  }
}
