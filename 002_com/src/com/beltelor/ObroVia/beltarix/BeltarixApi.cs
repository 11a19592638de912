/*
 * Picks the game's ad, offer wall, cross-promotion and rate-us backend and defines the value types
 * their results use. BeltarixApi.init chooses a backend by platform and flags and returns it as a
 * Future; off Android that Future is already complete with the no-op object. The no-op classes
 * answer from Application.isEditor or from fixed values, so editor and desktop builds run without
 * the native SDK. RealBeltarixOfferWall, BeltarixCommon and RateUs call into the SDK's Java
 * classes.
 */
using System;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.beltarix
{
	public static class BeltarixApi
	{
		/// <summary>
		/// Routing: any non-Android platform gets NoOpBeltarix, whatever the flags. On Android,
		/// turnOffMediation takes priority over askForPermissions. For example,
		/// turnOffMediation=false and askForPermissions=false selects initWithoutPermissions.
		/// </summary>
		public static Future<IBeltarixAPI> init(bool isFirstSession, bool turnOffMediation, bool askForPermissions = true)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return turnOffMediation
					? BeltarixApiWithoutAds.init()
					: askForPermissions
						? BeltarixApiWithMopubMediation.init(isFirstSession)
						: BeltarixApiWithMopubMediation.initWithoutPermissions(isFirstSession);
			}
			return Future.successful<IBeltarixAPI>(NoOpBeltarix.instance);
		}

		/// <summary>
		/// Equality and hash rest only on amount, so two values with the same coin count are
		/// interchangeable, even as dictionary keys.
		/// </summary>
		public struct FyberCoins : IEquatable<FyberCoins>
		{
			public readonly int amount;

			public FyberCoins(int amount) { this.amount = amount; }

			public override string ToString() => $"FyberCoins(amount: {amount})";

			public override int GetHashCode() => amount;

			public bool Equals(FyberCoins other) => amount == other.amount;

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				// A null or any other boxed type compares unequal instead of failing on the cast.
				return obj is FyberCoins && Equals((FyberCoins) obj);
			}

			public static bool operator ==(FyberCoins left, FyberCoins right) => left.Equals(right);
			public static bool operator !=(FyberCoins left, FyberCoins right) => !left.Equals(right);
		}

		/// <summary>
		/// Holds either an error message on the left or coins on the right; each constructor relies
		/// on Either's implicit conversion from that side.
		/// </summary>
		public struct FyberResult
		{
			public readonly Either<string, FyberCoins> value;

			public FyberResult(FyberCoins coins) { value = coins; }
			public FyberResult(string error) { value = error; }
		}

		public struct AdCloseResult : IEquatable<AdCloseResult>
		{
			public readonly AdCloseReason reason;
			public readonly string adNetwork;
			public readonly Option<string> errorInBetween;

			/// <summary>
			/// Reads the network name and an optional error message from Java maps; if a Java call
			/// throws, the error is logged and fields keep what they held at that point.
			/// </summary>
			public AdCloseResult(AdCloseReason reason, AndroidJavaObject map, Option<AndroidJavaObject> errorMap)
			{
				// Defaults are set before the try so the catch path still leaves every field set;
				// a failure on the error map keeps the network name already read.
				adNetwork = "N/A";
				errorInBetween = F.none<string>();
				try
				{
					adNetwork = map.Call<string>("get", "ad_network");
					// Runs once when errorMap holds a value and not at all when it is none, so
					// errorInBetween keeps its none default then.
					foreach (var error in errorMap)
						errorInBetween = error.Call<string>("get", "Error Msg").nonEmptyOpt(false);
				}
				catch (Exception e)
				{
					Log.d.error(e);
				}
				this.reason = reason;
			}

			/// <summary>
			/// Private constructor used only by the preset results below; it fixes the network
			/// label and sets no error.
			/// </summary>
			AdCloseResult(AdCloseReason reason)
			{
				adNetwork = "Mopub mediation";
				errorInBetween = F.none<string>();
				this.reason = reason;
			}

			public AdCloseResult(AdCloseReason reason, string adNetwork, Option<string> errorInBetween)
			{
				this.reason = reason;
				this.adNetwork = adNetwork;
				this.errorInBetween = errorInBetween;
			}

			public override string ToString() =>
				$"AdCloseResult(reason: {reason}, adNetwork: {adNetwork}, errorInBetween: {errorInBetween})";

			public override int GetHashCode()
			{
				unchecked
				{
					// Mixes the three fields by multiplying by 397 and xoring, inside unchecked so
					// overflow wraps instead of throwing; a null network name adds 0.
					var hashCode = reason.GetHashCode();
					hashCode = (hashCode * 397) ^ (adNetwork != null ? adNetwork.GetHashCode() : 0);
					hashCode = (hashCode * 397) ^ errorInBetween.GetHashCode();
					return hashCode;
				}
			}

			/// <summary>
			/// string.Equals treats two null network names as equal, which agrees with the hash
			/// mapping null to 0.
			/// </summary>
			public bool Equals(AdCloseResult other) =>
				reason == other.reason
				&& string.Equals(adNetwork, other.adNetwork)
				&& errorInBetween.Equals(other.errorInBetween);

			public override bool Equals(object obj)
			{
				if (obj == null) return false;
				return obj is AdCloseResult && Equals((AdCloseResult) obj);
			}

			public static bool operator ==(AdCloseResult left, AdCloseResult right) => left.Equals(right);
			public static bool operator !=(AdCloseResult left, AdCloseResult right) => !left.Equals(right);

			/// <summary>
			/// Shared presets built with the private constructor, all labelled with the same
			/// mediation network and no error.
			/// </summary>
			public static AdCloseResult finished = new AdCloseResult(AdCloseReason.Finished);
			public static AdCloseResult skipped = new AdCloseResult(AdCloseReason.Skipped);
			public static AdCloseResult closed = new AdCloseResult(AdCloseReason.Closed);
			public static AdCloseResult playbackError = new AdCloseResult(AdCloseReason.PlaybackError);
			public static AdCloseResult errorShowing = new AdCloseResult(AdCloseReason.CallbackTimeout);
		}

		/// <summary>
		/// Explicit numbers keep each member's integer value fixed even if the members are
		/// reordered.
		/// </summary>
		public enum AdCloseReason
		{
			Finished = 0,
			Closed = 1,
			Skipped = 2,
			PlaybackError = 3,
			CallbackTimeout = 4
		}
	}

	/// <summary>
	/// Returned by init off Android: it reports cross promotion as available, ignores show and rate
	/// requests and completes askForPermissions at once.
	/// </summary>
	public class NoOpBeltarix : IBeltarixAPI
	{
		NoOpBeltarix() {}
		public static NoOpBeltarix instance { get; } = new NoOpBeltarix();

		public IBeltarixMediation mediation => NoOpBeltarixMediation.instance;
		public IBeltarixOfferWall offerWall => NoOpBeltarixOfferWall.instance;
		public bool isCrossPromoAvailable() => true;
		public void showCrossPromo() {}
		public void rateUs() {}
		public Future<Unit> askForPermissions() => Future.successful(F.unit);
	}
	public class NoOpBeltarixMediation : IBeltarixMediation
	{
		public static readonly IBeltarixMediation instance = new NoOpBeltarixMediation();
		
		/// <summary>
		/// Availability is true only in the editor, yet both show methods below return an already
		/// finished result with network "test" whatever the platform.
		/// </summary>
		public IRxVal<bool> videoAvailable { get; } = RxVal.cached(Application.isEditor);
		public IRxVal<bool> interstitialAvailable { get; } = RxVal.cached(Application.isEditor);
		public bool isVideoAvailable() => Application.isEditor;

		public bool isInterstitialAvailable() => Application.isEditor;

		public void showExitAd() {}

		public Option<Future<BeltarixApi.AdCloseResult>> showInterstitial(string placementName) => 
			Future.successful(new BeltarixApi.AdCloseResult(BeltarixApi.AdCloseReason.Finished, "test", F.none<string>())).some();

		public Option<Future<BeltarixApi.AdCloseResult>> showVideo(string spotName) => 
			Future.successful(new BeltarixApi.AdCloseResult(BeltarixApi.AdCloseReason.Finished, "test", F.none<string>())).some();
	}
	public class NoOpBeltarixOfferWall : IBeltarixOfferWall
	{
		NoOpBeltarixOfferWall() {}
		public static IBeltarixOfferWall instance { get; } = new NoOpBeltarixOfferWall();
		
		public bool isOfferwallAvailable() => false;
		
		/// <summary>
		/// Returns a Future that never completes, so anything awaiting it waits forever;
		/// isOfferwallAvailable is false here.
		/// </summary>
		public Future<BeltarixApi.FyberResult> showOfferWall() => Future.unfulfilled<BeltarixApi.FyberResult>();

		/// <summary>
		/// Nothing pushes to this subject, so subscribers receive no results.
		/// </summary>
		readonly Subject<BeltarixApi.FyberResult> _onOfferwallResult = new Subject<BeltarixApi.FyberResult>();
		public com.beltelor.LORVARELLib.Reactive.IObservable<BeltarixApi.FyberResult> onOfferwallResult => _onOfferwallResult;
	}
	public class RealBeltarixOfferWall : IBeltarixOfferWall
	{
		readonly SydaTec.FyberObserver offerwallCallback;
		
		/// <summary>
		/// Each construction adds one more onShow handler to the debug console and, when debug
		/// logging is on, one more log subscription that is never disposed.
		/// </summary>
		public RealBeltarixOfferWall()
		{
			offerwallCallback = new SydaTec.FyberObserver();

			// Each time the console opens it registers an "offerwall show" entry that uses the
			// same observer, so results from that entry also reach onOfferwallResult.
			DConsole.instance.onShow += dc =>
				dc.registrarFor(nameof(BeltarixApi))
					.register("offerwall show", () => 
						SydaTec.NAZARASDK.Offerwall.showOfferwall(offerwallCallback));

			if (Log.d.isDebug()) {
				offerwallCallback.onOfferwallResult.subscribe(
					NeverDisposeDisposableTracker.instance,
					result => Log.d.debug(nameof(BeltarixApi) + " offerwallCallback: " + result.value.fold(
						               e => $"error with message [{e}]",
						               coins => $"coins received={coins}")
					)
				);
			}
		}

		public bool isOfferwallAvailable() => SydaTec.NAZARASDK.Offerwall.isOfferAvailable();
		/// <summary>
		/// The returned Future comes from the same observer stream that onOfferwallResult exposes,
		/// so one offer wall result reaches both.
		/// </summary>
		public Future<BeltarixApi.FyberResult> showOfferWall()
		{
			SydaTec.NAZARASDK.Offerwall.showOfferwall(offerwallCallback);
			return offerwallCallback.onOfferwallResult.toFuture();
		}
		
		public com.beltelor.LORVARELLib.Reactive.IObservable<BeltarixApi.FyberResult> onOfferwallResult => offerwallCallback.onOfferwallResult;
	}
	public class BeltarixCommon
	{
		public static bool isCrossPromoAvailable()
		{
			// Off Android this reports true without touching the SDK, matching NoOpBeltarix.
			if (Application.platform != RuntimePlatform.Android) return true;
			return SydaTec.NAZARASDK.CrossPromotion.isCPReady();
		}

		public static void showCrossPromo()
		{
			// Does nothing when the promo is not ready, so callers need not check first.
			if (SydaTec.NAZARASDK.CrossPromotion.isCPReady()) SydaTec.NAZARASDK.CrossPromotion.showCP();
		}
		
		public static void rateUs() => RateUs.showRateUs();
	}

  internal static class RateUs 
  {
    /// <summary>
    /// Created once, when RateUs is first used; both methods check it for null before calling Java.
    /// </summary>
    static readonly AndroidJavaClass javaClass =
      new AndroidJavaClass ("in.co.cc.nsdk.NAZARASDK$RateUs");

    public static bool isEnable ()
    {
      // A null class handle gives false instead of a Java call.
      if (null != javaClass)
        return javaClass.CallStatic<bool> ("isEnable");
      else
        return false;
    }

#pragma warning disable 436
    public static void showRateUs ()
    {
#pragma warning restore 436
      if (null != javaClass)
        javaClass.CallStatic ("showRateUs");
    }
  }
}
