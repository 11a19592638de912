/*
 * Serializable either-value holding a Sprite or a GameObject for a world background; its Sprite
 * side is described as a single sprite.
 */
using AdvancedInspector;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Assets.Code {
  [System.Serializable]
  public class WorldBackgroundBinding : UnityEither<Sprite, GameObject> {
    protected override Description isADescription { get; } =
      new Description("Single Sprite");
  }
}
