/*
 * Logs the outcome of pushing a notification, as reported by Java through onNotificationPushed
 * with a success flag and a message.
 */
using UnityEngine;

namespace SydaTec{
    public class PostNotificationObserver : AndroidJavaProxy
    {
        public PostNotificationObserver() : base("in.co.cc.nsdk.network.observers.PostNotificationObserver")
        {
            Debug.Log("PostNotificationObserver constructor");
        }

        public void onNotificationPushed(bool success, string message)
        {
            Debug.Log("onNotificationPushed success:" + success + " message:" + message);
        }
    }
}
