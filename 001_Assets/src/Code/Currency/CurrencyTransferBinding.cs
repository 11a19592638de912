using Assets.Code.Screens.Coins;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// What the player gets of a currency: the amount beside the currency's icon, from where units of
  /// the currency fly to its counter.
  /// </summary>
  public class CurrencyTransferBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _amount;
    [SerializeField, NotNull] Image _currencyImage;
    /// <summary>The most units that fly for one amount; a smaller amount sends one for each.</summary>
    [SerializeField] int _maxUnits = 15;
    /// <summary>Seconds from the first unit leaving to the last one landing.</summary>
    [SerializeField] float _duration = 1.5f;
    /// <summary>Seconds that the amount stays after the last unit lands, while the counter counts to it.</summary>
    [SerializeField] float _hideDelay = 0.5f;

    public class Init {
      readonly CurrencyTransferBinding backing;
      readonly GameObjectPool<GameObject> pool;
      readonly Transform target;
      readonly SoundInfo collectSound;
      int running;

      public Init(
        CurrencyTransferBinding backing, GameObjectPool<GameObject> pool, Transform target,
        SoundInfo collectSound, Sprite currencySprite
      ) {
        this.backing = backing;
        this.pool = pool;
        this.target = target;
        this.collectSound = collectSound;
        backing._currencyImage.sprite = currencySprite;
      }

      /// <summary>
      /// Shows +amount and flies units of the currency to the counter. Completes when the last unit
      /// has landed, with a future that completes when the amount has gone again, the hide delay
      /// later; the binding stays while another transfer runs. For 0 or less nothing flies and both
      /// complete at once.
      /// </summary>
      public Future<Future<Unit>> animateCurrency(int amount) {
        if (amount <= 0) return Future.successful(Future.successful(F.unit));

        var units = Mathf.Clamp(amount, 1, Mathf.Max(backing._maxUnits, 1));
        backing._amount.text = $"+{amount}";
        backing.gameObject.SetActive(true);
        running++;
        return CoinTransferAnimation.spawnNewCoins(
          units, Duration.fromSeconds(backing._duration), collectSound, backing._currencyImage.transform, pool,
          () => target.position
        ).toFuture(units).map(_ => Future.delay(Duration.fromSeconds(backing._hideDelay), () => {
          running--;
          if (running == 0 && backing) backing.gameObject.SetActive(false);
          return F.unit;
        }));
      }
    }
  }
}
