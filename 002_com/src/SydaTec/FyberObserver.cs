using com.beltelor.ObroVia.beltarix;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace SydaTec {
  /// <summary>
  /// Hears the SDK's offerwall results: coins the player earned, or an error. Java calls the
  /// methods by name, so their names and parameters stay as the SDK's interface has them.
  /// </summary>
  public class FyberObserver : AndroidJavaProxy {
    readonly Subject<BeltarixApi.FyberResult> _onOfferwallResult = new Subject<BeltarixApi.FyberResult>();
    public IObservable<BeltarixApi.FyberResult> onOfferwallResult => _onOfferwallResult;

    public FyberObserver() : base("in.co.cc.nsdk.ad.fyber.FyberObserver") {}

    public void onCoinsReceived(int coins) =>
      _onOfferwallResult.push(new BeltarixApi.FyberResult(new BeltarixApi.FyberCoins(coins)));

    public void onError(string message) => _onOfferwallResult.push(new BeltarixApi.FyberResult(message));
  }
}
