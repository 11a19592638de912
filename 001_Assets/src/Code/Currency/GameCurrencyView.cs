using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// The counter of a currency (coins or gems) over the screens: its icon, the amount the player
  /// has, the zone that takes clicks on it, and a plus shown while the currency can be bought.
  /// </summary>
  public class GameCurrencyView : MonoBehaviour {
    [SerializeField, NotNull] Image _currencyImage;
    [SerializeField, NotNull] Text _currencyText;
    [SerializeField, NotNull] GameObject _plusIcon;
    [SerializeField, NotNull] UIClickForwarder _clickzone;
    /// <summary>Seconds that the amount takes to count to a new value.</summary>
    [SerializeField] float _currencyTweenDuration = 0.5f;

    /// <summary>
    /// Shows the currency's shown value: a new value is counted to over the tween duration, from
    /// the amount shown at the time.
    /// </summary>
    public class Init {
      readonly GameCurrencyView backing;
      /// <summary>Whether the counter is shown; it starts hidden.</summary>
      public readonly IRxRef<bool> isActive = RxRef.a(false);

      public Image gameCurrencyImage => backing._currencyImage;
      public Transform iconTransform => backing._currencyImage.transform;
      public Text currencyText => backing._currencyText;
      public Vector3 clickzonePos => backing._clickzone.transform.position;
      public Duration currencyTweenDuration => Duration.fromSeconds(backing._currencyTweenDuration);
      /// <summary>Clicks on the click zone while the plus is shown: the player asks to buy the currency.</summary>
      public IObservable<Unit> buyClick => backing._clickzone.onClick.filter(_ => showPlusIcon.value);

      readonly IRxVal<bool> showPlusIcon;

      int shown;
      TweenManager counting;

      public Init(GameCurrencyView backing, IRxVal<int> currency, IRxVal<bool> showPlusIcon, Sprite currencySprite) {
        this.backing = backing;
        this.showPlusIcon = showPlusIcon;
        backing._currencyImage.sprite = currencySprite;
        isActive.subscribe(backing.gameObject, backing.gameObject.SetActive);
        showPlusIcon.subscribe(backing.gameObject, backing._plusIcon.SetActive);

        show(currency.value);
        currency.subscribe(backing.gameObject, countTo);
      }

      void countTo(int amount) {
        counting?.stop();
        if (amount == shown) return;
        var from = shown;
        counting = Tweener.tweenFloat(
          0, 1, Eases.linear, backing._currencyTweenDuration,
          part => { if (backing) show(from + Mathf.RoundToInt((amount - from) * part)); }
        ).managed().play();
      }

      void show(int amount) {
        shown = amount;
        backing._currencyText.text = amount.ToString();
      }
    }
  }
}
