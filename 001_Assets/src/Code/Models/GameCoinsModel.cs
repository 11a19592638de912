using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's coins, and every coin ever gained: each rise of the saved balance is added to the
  /// lifetime total, spending never lowers it.
  /// </summary>
  public class GameCoinsModel : CurrencyModel {
    public const string PREF_KEY = "coins", LIFETIME_PREF_KEY = "total-coins-over-lifetime";

    readonly PrefVal<int> _totalCoinsOverLifetime;
    public IRxVal<int> totalCoinsOverLifetime => _totalCoinsOverLifetime;

    public GameCoinsModel(IDisposableTracker tracker) : base(PREF_KEY) {
      // A player from before the lifetime total existed starts with the coins they hold.
      _totalCoinsOverLifetime = PrefVal.player.integer(LIFETIME_PREF_KEY, saved.value);
      saved.changes().subscribe(tracker, change => {
        var gained = change._2 - change._1;
        if (gained > 0) _totalCoinsOverLifetime.value += gained;
      });
    }
  }
}
