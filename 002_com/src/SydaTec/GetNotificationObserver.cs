using UnityEngine;

namespace SydaTec{
    public class GetNotificationObserver : AndroidJavaProxy
    {
        /// <summary>
        /// Keep the interface name spelled exactly as here; it must match the Java type.
        /// </summary>
        public GetNotificationObserver() : base("in.co.cc.nsdk.network.observers.GetNotificaitonObserver")
        {
            Debug.Log("GetNotificaitonObserver constructor");
        }

        public void onNotificationFetched(bool success, string error)
        {
            Debug.Log("onNotificationFetched success:" + success + " message:" + error);
        }
    }
}
