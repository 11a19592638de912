/*
 * Declares FreeCoinsPopupPrefab, a serializable TagPrefab of FreeCoinsPopup that Unity can store.
 */
using System;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Screens.LevelFinish {
  [Serializable]
  public class FreeCoinsPopupPrefab : TagPrefab<FreeCoinsPopup> {}
}
