/*
 * Receives the result of turning notifications on or off from Java. It logs whether the request
 * succeeded, the isEnable flag Java sends, and the accompanying message.
 */
using UnityEngine;

namespace SydaTec{
    public class NotificationToggleListener : AndroidJavaProxy
    {
        public NotificationToggleListener() : base("in.co.cc.nsdk.network.observers.NotificationToggleListener")
        {
            Debug.Log("NotificationToggleListener constructor");
        }

        public void onNotificationToggle(bool success, bool isEnable, string message)
        {
            Debug.Log("onNotificationToggle success:" + success + " isEnable " + isEnable + " message:" + message);
        }
    }
}
