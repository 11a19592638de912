/*
 * Logs the result of a topic unsubscription request made on the Java side. Unity calls
 * onTopicUnSubscribed on this proxy with a success flag and a message.
 */
using UnityEngine;

namespace SydaTec{
    public class NotificationUnSubscribeObserver : AndroidJavaProxy
    {
        public NotificationUnSubscribeObserver() : base("in.co.cc.nsdk.network.observers.NotificationUnSubscribeObserver")
        {
            Debug.Log("NotificationUnSubscribeObserver constructor");
        }

        public void onTopicUnSubscribed(bool success, string message)
        {
            Debug.Log("onTopicUnSubscribed success:" + success + " message:" + message);
        }
    }
}
