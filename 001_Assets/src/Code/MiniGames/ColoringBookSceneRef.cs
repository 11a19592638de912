/*
 * Non-generic scene reference bound to ColoringBookBinding, so Unity can serialize it in inspector
 * fields.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [System.Serializable]
  public class ColoringBookSceneRef : RuntimeSceneRefWithComponent<ColoringBookBinding> { }
}
