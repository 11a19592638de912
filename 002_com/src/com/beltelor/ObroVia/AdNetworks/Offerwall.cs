/*
 * Describes an offerwall in one of two forms. Either the game opens it itself, using a readiness
 * value and a show call, or the network's SDK opens it from a button of its own. A flag says
 * whether it earns more than the banner, and TlpOfferwall joins the form and the flag.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// The call that opens the offerwall. It returns nothing and reports no failure, so readiness has
  /// to be read from isReady beforehand.
  /// </summary>
  public delegate void ShowOfferwall();

  /// <summary>An offerwall that the game opens from its own button.</summary>
  public sealed class GameHandledOfferwallFns {
    public readonly AdNetwork adNetwork;
    /// <summary>Whether the offerwall can be opened now.</summary>
    public readonly IRxVal<bool> isReady;
    readonly ShowOfferwall _show;

    /// <summary>
    /// rxAvailable is exposed as isReady. The show delegate is stored and run on every show call,
    /// which does not look at isReady.
    /// </summary>
    public GameHandledOfferwallFns(AdNetwork adNetwork, IRxVal<bool> rxAvailable, ShowOfferwall show) {
      this.adNetwork = adNetwork;
      isReady = rxAvailable;
      _show = show;
    }

    public void show() => _show();

    public override string ToString() => $"{nameof(GameHandledOfferwallFns)}({adNetwork})";
  }

  /// <summary>An offerwall that the ad network opens from a button of its own.</summary>
  public struct SDKHandledOfferwall : IEquatable<SDKHandledOfferwall> {
    public readonly AdNetwork adNetwork;

    public SDKHandledOfferwall(AdNetwork adNetwork) { this.adNetwork = adNetwork; }

    public bool Equals(SDKHandledOfferwall other) => adNetwork == other.adNetwork;
    public override bool Equals(object obj) => obj is SDKHandledOfferwall o && Equals(o);
    /// <summary>
    /// The hash is the enum's numeric value, so each network hashes differently, in line with
    /// Equals comparing only the network.
    /// </summary>
    public override int GetHashCode() => (int) adNetwork;
    public override string ToString() => $"{nameof(SDKHandledOfferwall)}({adNetwork})";
  }

  /// <summary>Whether the offerwall earns more than the banner, so that it takes the banner's place.</summary>
  public struct OfferwallMoreExpensiveThanBanner : IEquatable<OfferwallMoreExpensiveThanBanner> {
    public readonly bool value;

    public OfferwallMoreExpensiveThanBanner(bool value) { this.value = value; }

    public bool Equals(OfferwallMoreExpensiveThanBanner other) => value == other.value;
    public override bool Equals(object obj) => obj is OfferwallMoreExpensiveThanBanner o && Equals(o);
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => $"{nameof(OfferwallMoreExpensiveThanBanner)}({value})";
  }

  public sealed class TlpOfferwall {
    /// <summary>
    /// Holds GameHandledOfferwallFns when the game opens the offerwall through its own button, or
    /// SDKHandledOfferwall when the network's SDK does.
    /// </summary>
    public readonly Either<GameHandledOfferwallFns, SDKHandledOfferwall> fns;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public TlpOfferwall(
      Either<GameHandledOfferwallFns, SDKHandledOfferwall> fns,
      OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner
    ) {
      this.fns = fns;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
    }

    public override string ToString() => $"{nameof(TlpOfferwall)}({fns}, {moreExpensiveThanBanner})";
  }
}
