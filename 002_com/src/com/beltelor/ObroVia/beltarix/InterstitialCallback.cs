/*
 * Abstract Unity proxy for the Java interstitial listener; subclasses implement each lifecycle
 * callback, which Java invokes by method name.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.beltarix
{
	public abstract class InterstitialCallback : AndroidJavaProxy
	{
		protected InterstitialCallback() : base("com.beltarix.mopub.mediation.InterstitialCallback") { }

		public abstract void onAdLoaded();
		public abstract void onAdFailToLoaded();
		public abstract void onAdShown();
		public abstract void onAdClicked();
		public abstract void onAdDismissed();
	}
}
