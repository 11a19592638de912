using System.Collections.Generic;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
  /// <summary>
  /// One day's card on the daily rewards screen: its day and reward amount, a check mark in its box
  /// once claimed, the active background for today and the passive one for the other days, and the
  /// pictures of the coin and box rewards from small to big, of which the card shows one.
  /// </summary>
  public class DailyRewardDayBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _dayText;
    [SerializeField, NotNull] Text _dayAmount;
    [SerializeField, NotNull] GameObject _checkmark;
    [SerializeField, NotNull] Image _checkmarkBox;
    [SerializeField, NotNull] GameObject _activeBackground;
    [SerializeField, NotNull] GameObject _passiveBackground;
    [SerializeField, NotNull, NonEmpty] List<GameObject> _coinRewardTiers;
    [SerializeField, NotNull, NonEmpty] List<GameObject> _boxesRewardTiers;

    public Text dayText => _dayText;
    public Text dayAmount => _dayAmount;
    public GameObject checkmark => _checkmark;
    public Image checkmarkBox => _checkmarkBox;
    public GameObject activeBackground => _activeBackground;
    public GameObject passiveBackground => _passiveBackground;
    public IReadOnlyList<GameObject> coinRewardTiers => _coinRewardTiers;
    public IReadOnlyList<GameObject> boxesRewardTiers => _boxesRewardTiers;
  }
}
