/*
 * Serves as the base for mini-games that can pay coins when finished. If coin parameters are
 * supplied, each completion adds the prize to the saved balance, writes currency to disk and
 * reports it to analytics. After a delay set by the subclass, it animates the gap between saved
 * and displayed coins and then aligns them. The coins-view flag stays on from completion until
 * that animation ends, and handleBack returns it. Experience and premium views are always off.
 */
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.enums;
using GenerationAttributes;
using static com.beltelor.LORVARELLib.Functional.F;

namespace Code.Screens.MiniGames {
  public abstract partial class MiniGameWithCoinsReward : MiniGame, IScreenWithCoinsView {
    /// <summary>
    /// Subclasses emit here to trigger the reward.
    /// </summary>
    protected readonly Subject<Unit> _miniGameCompleted = new Subject<Unit>();

    [Record(ExplicitConstructor = true)]
    public partial struct MiniGameCoinsParams {
      public readonly Assets.Code.Currency.VirtualCoinsModule.Init gameCoins;
      public readonly int coinsForWinning;
    }

    readonly RxRef<bool> _coinsViewEnabled = new RxRef<bool>(false);

    protected abstract Duration waitBeforeShowingCoins { get; }

    protected MiniGameWithCoinsReward(
      ScreensEnum screenType, LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
    ) : base(screenType, analytics) {
      // Looping over the Option runs the body only when parameters exist. Without them, completion
      // has no coin effects.
      foreach (var coinsParams in maybeCoinsParams) {
        miniGameCompleted.subscribe(tracker, _ => {
          _coinsViewEnabled.value = true;
          var gameCoins = coinsParams.gameCoins.model;
          // Example: saved 100, shown 100, prize 50. Saved becomes 150, the animation covers 50,
          // then shown is set to 150.
          gameCoins.savedValue += coinsParams.coinsForWinning;
          CurrencyModel.saveOnDisk();

          analytics.report(new AE_Coins(
            true, coinsParams.coinsForWinning, AE_Coins.Action.MiniGameReward
          ));

          Future.delay(waitBeforeShowingCoins, unit).flatMap(
            __ => coinsParams.gameCoins.transferBinding.strict.animateCurrency(
              gameCoins.savedValue - gameCoins.viewValue
            )
          ).onComplete(f => {
            gameCoins.viewValue = gameCoins.savedValue;
            f.onComplete(__ => _coinsViewEnabled.value = false);
          });
        });
      }
    }

    public override Option<IScreenWithCoinsView> asScreenWithCoinsView =>
      some<IScreenWithCoinsView>(this);

    IObservable<Unit> miniGameCompleted => _miniGameCompleted;

    /// <summary>
    /// Returns the coins-view flag, so the result is true from completion until the coin animation
    /// finishes.
    /// </summary>
    public override bool handleBack() => _coinsViewEnabled.value;

    public IRxVal<bool> coinsViewEnabled => _coinsViewEnabled;
    public IRxVal<bool> expViewEnabled => RxVal.cached(false);
    public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);
  }
}
