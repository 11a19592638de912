/*
 * Shows only the fog blocks whose level range contains the latest completed-levels value, and sets
 * the scroll content width from the matching block; nothing reacts until init is called with the
 * world model.
 */
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Models;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  internal class AdvancedMapFog : MonoBehaviour, IWorldBoundedScreenElement {
    [System.Serializable]
    internal class FogBlockData {
      public GameObject go;
      public int minLevel;
      public int maxLevel;
      public int scrollWidth;
    }

    public FogBlockData[] blockDatas;
    public RectTransform scrollContent;

    public void init(WorldModel world) {
      world.levelsCompleted.subscribe(gameObject, level => {
        foreach (var fog in blockDatas) {
          var levelInRange = level >= fog.minLevel && level <= fog.maxLevel;
          if (fog.go) fog.go.SetActive(levelInRange);

          if (levelInRange) {
            // If ranges overlap, the last matching block in array order sets the width; if none
            // match, the width stays unchanged.
            scrollContent.sizeDelta = new Vector2(fog.scrollWidth, scrollContent.sizeDelta.y);
          }
        }
      });
    }
  }
}
