/*
 * Free-coins popup that also shows an experience amount: the exp value is written into both XP
 * labels, then the coins go to the inherited show, whose PopupResult future is returned.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  [System.Serializable]
  public class DoubleCoinsAndExperiencePopupPrefab : TagPrefab<DoubleCoinsAndExperiencePopup> { }

  [System.Serializable]
  public class DoubleCoinsAndExperiencePopup : FreeCoinsPopup {
    [SerializeField, NotNull]
    Text leftXpCount;
    [SerializeField, NotNull]
    Text rightXpCount;

    public Future<PopupResult> show(int coins, uint exp) {
      leftXpCount.text = rightXpCount.text = exp.ToString();
      return show(coins);
    }
  }
}
