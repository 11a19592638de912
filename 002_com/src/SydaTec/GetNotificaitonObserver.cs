/*
 * Logs the outcome of a notification fetch reported from Java. The class and method names must
 * match the Java interface exactly, because the bridge looks them up by name.
 */
using UnityEngine;

namespace SydaTec{
    public class GetNotificaitonObserver : AndroidJavaProxy
    {
        public GetNotificaitonObserver() : base("in.co.cc.nsdk.network.observers.GetNotificaitonObserver")
        {
            Debug.Log("GetNotificaitonObserver constructor");
        }

        public void onNotificationFetched(bool success, string error)
        {
            Debug.Log("onNotificationFetched success:" + success + " message:" + error);
        }
    }
}
