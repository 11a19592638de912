// Stand-in for the NAZARA SDK's C# wrapper (SydaTec.NAZARASDK): its Java side is not here, so the
// SDK's start is reported as failed on the next frame, and no offerwall, cross promotion or exit ad
// is ever ready.
namespace SydaTec {
  public static class NAZARASDK {
    public const string NOT_AVAILABLE = "NAZARA SDK is not available on this device";

    public static void initializeNSDK(UnityEngine.AndroidJavaObject activity) {}

    public static class Api {
      /// <summary>Calls the observer's onApiInit(false, message) on the next frame, as the SDK calls back later.</summary>
      public static void apiInit(UnityEngine.AndroidJavaProxy initApiObserver) {
        void callBack() {
          UnityEngine.PlayerLoop.afterLateUpdate -= callBack;
          initApiObserver.Invoke("onApiInit", new object[] { false, NOT_AVAILABLE });
        }
        UnityEngine.PlayerLoop.afterLateUpdate += callBack;
      }
    }

    public static class Offerwall {
      public static bool isOfferAvailable() => false;
      public static void showOfferwall(UnityEngine.AndroidJavaProxy observer) {}
    }

    public static class CrossPromotion {
      public static bool isCPReady() => false;
      public static void showCP() {}
    }

    public static class ExitAds {
      public static void init(UnityEngine.AndroidJavaObject activity) {}
      public static bool isExitAdReady() => false;
      public static void showExitAd() {}
    }
  }
}
