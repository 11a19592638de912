/*
 * Bridges C# to the SDK's Java mediation layer. VideoCallback is the proxy Java calls for rewarded
 * video events, and NSDKMoPub and its nested classes forward static calls to Java methods of the
 * same names. MoPubMediation.init hands the video and interstitial listeners to Java along with
 * the activity; the load, availability and show calls then drive the ads. The lifecycle methods
 * pass the activity on for pause, resume, stop, back and destroy. Util covers API level,
 * permission and user id queries.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.beltarix
{
	/// <summary>
	/// Java calls these through the proxy by name, so each method name must stay exactly as the
	/// Java listener declares it.
	/// </summary>
	public abstract class VideoCallback : AndroidJavaProxy
	{
		protected VideoCallback() : base("com.beltarix.mopub.mediation.VideoCallback") { }

		public abstract void onVideoLoaded();
		public abstract void onVideoFailToLoad();
		public abstract void onVideoStarted();
		public abstract void onVideoClicked();
        public abstract void onVideoPlaybackError();
		public abstract void onVideoClosed();
        public abstract void onVideoCompleted();
	}

	/// <summary>
	/// Static wrapper over the SDK's Java classes. Each AndroidJavaClass is created when its class
	/// is first used, so these should be reached only on Android. BeltarixApi.init routes elsewhere
	/// on other platforms.
	/// </summary>
	public static class NSDKMoPub
	{
		static readonly AndroidJavaClass javaClass =
			new AndroidJavaClass ("com.beltarix.mopub.NSDKMoPub");
	
#pragma warning disable 436
		public static void init (AndroidJavaObject activity)
		{
#pragma warning restore 436
			// Unlike the nested classes, this outer init checks its class handle for null before
			// calling.
			if(null != javaClass) javaClass.CallStatic ("init", activity);
		}
		
		/// <summary>
		/// Nested Java classes are addressed with '$', so this javaClass binds to
		/// NSDKMoPub$MoPubMediation and not to the outer class.
		/// </summary>
		public static class MoPubMediation
		{
			static readonly AndroidJavaClass javaClass =
				new AndroidJavaClass ("com.beltarix.mopub.NSDKMoPub$MoPubMediation");

			/// <summary>
			/// Ad type codes for the ad_type argument of logSpotIndex.
			/// </summary>
			public const int INTERSTITIAL = 0;
			public const int VIDEO = 1;

#pragma warning disable 436
			/// <summary>
			/// Registers both listeners with Java in one call, together with the activity;
			/// isMoPubInitialized reads the Java side's initialization flag.
			/// </summary>
			public static void init (AndroidJavaObject activity, VideoCallback vlistener, InterstitialCallback ilistener)
			{
#pragma warning restore 436
				Debug.Log("===== NSDKMoPub :: MoPub init");
				javaClass.CallStatic ("init", activity, vlistener, ilistener);
				Debug.Log("===== NSDKMoPub :: MoPub init 11111");
			}

			public static bool isMoPubInitialized()
			{
				Debug.Log("===== isMoPubInitialized");
				return javaClass.CallStatic<bool>("isMoPubInitialized");
			}

			public static bool isInterstitialAdAvailable()
			{
				Debug.Log("===== isInterstitialAdAvailable");
				return javaClass.CallStatic<bool>("isInterstitialAdAvailable");
			}

			/// <summary>
			/// Loading and showing are separate Java calls, and isInterstitialAdAvailable queries
			/// the state between them; the video methods below follow the same load, check and show
			/// pattern.
			/// </summary>
			public static void loadMoPubInterstitial()
			{
				Debug.Log("===== NSDKMoPub Load Interstitial");
				javaClass.CallStatic ("loadMoPubInterstitial");
				Debug.Log("===== NSDKMoPub Load Interstitial 1111");
			}

			public static void showMoPubInterstitial()
			{
				Debug.Log("===== NSDKMoPub Interstitial Show");
				javaClass.CallStatic ("showMoPubInterstitial");
				Debug.Log("===== NSDKMoPub Interstitial 1111");
			}

			public static bool isVideoAdAvailable()
			{
				Debug.Log("===== isVideoAdAvailable");
				return javaClass.CallStatic<bool>("isVideoAdAvailable");
			}

			public static void loadMoPubRewardedVideo()
			{
				Debug.Log("===== NSDKMoPub Load Video");
				javaClass.CallStatic ("loadMoPubRewardedVideo");
				Debug.Log("===== NSDKMoPub Load Video 1111");
			}

			public static void showMoPubRewardedVideo()
			{
				Debug.Log("===== NSDKMoPub Video Show");
				javaClass.CallStatic ("showMoPubRewardedVideo");
				Debug.Log("===== NSDKMoPub Video 1111");
			}

#pragma warning disable 436
			/// <summary>
			/// Each lifecycle method forwards the activity to the Java method of the same name and
			/// returns nothing.
			/// </summary>
			public static void onDestroy (AndroidJavaObject activity)
			{
#pragma warning restore 436
				Debug.Log("===== NSDKMoPub onDestroy");
				javaClass.CallStatic ("onDestroy", activity);
			}
#pragma warning disable 436
			public static void onPause (AndroidJavaObject activity)
			{
#pragma warning restore 436
				Debug.Log("===== NSDKMoPub onPause");
				javaClass.CallStatic ("onPause", activity);
			}
#pragma warning disable 436
			public static void onResume (AndroidJavaObject activity)
			{
#pragma warning restore 436
				Debug.Log("===== NSDKMoPub onResume");
				javaClass.CallStatic ("onResume", activity);
			}
#pragma warning disable 436
			public static void onStop (AndroidJavaObject activity)
#pragma warning restore 436
			{
				Debug.Log("===== NSDKMoPub onStop");
				javaClass.CallStatic ("onStop", activity);
			}
#pragma warning disable 436
			public static void onBackPressed (AndroidJavaObject activity)
			{
#pragma warning restore 436
				Debug.Log("===== NSDKMoPub onBackPressed");
				javaClass.CallStatic ("onBackPressed", activity);
			}
#pragma warning disable 436
			/// <summary>
			/// Sends a placement name with one of the type codes above, INTERSTITIAL or VIDEO.
			/// </summary>
			public static void logSpotIndex(string spot_name, int ad_type)
#pragma warning restore 436
			{
				Debug.Log($"logSpotIndex name: {spot_name} type {ad_type}");
				javaClass.CallStatic("logSpotIndex", spot_name, ad_type);
			}
		}

		public static class Util
		{
			static readonly AndroidJavaClass javaClass =
				new AndroidJavaClass ("com.beltarix.mopub.NSDKMoPub$Util");

			public static int getAndroidAPILevel()
			{
				return javaClass.CallStatic<int> ("getAndroidAPILevel");
			}

			/// <summary>
			/// Passes the flag straight to Java and returns nothing.
			/// </summary>
			public static void setPermissionDialog(bool state)
			{
				javaClass.CallStatic ("setPermissionDialog", state);
			}
			#pragma warning disable 436
			/// <summary>
			/// Returns at once. The outcome arrives later through listener.onAskPermission.
			/// </summary>
			public static void askPermission (AndroidJavaObject activity, AskPermissionObserver listener)
			{
				#pragma warning restore 436
				javaClass.CallStatic ("askPermission", activity, listener);
			}

			/// <summary>
			/// Takes a permission name and returns the Java answer directly, with no caching on
			/// this side.
			/// </summary>
			public static bool hasPermissionGranted (System.String permission)
			{
				return javaClass.CallStatic<bool> ("hasPermissionGranted", permission);
			}

			public static string getUserId ()
			{
				return javaClass.CallStatic<string> ("getUserId");
			}
		}

	}
}
