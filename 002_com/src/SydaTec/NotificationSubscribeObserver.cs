/*
 * Logs the result of a topic subscription request made on the Java side. Unity calls
 * onTopicSubscribed on this proxy with a success flag and a message.
 */
using UnityEngine;

namespace SydaTec{
    public class NotificationSubscribeObserver : AndroidJavaProxy
    {
        public NotificationSubscribeObserver() : base("in.co.cc.nsdk.network.observers.NotificationSubscribeObserver")
        {
            Debug.Log("NotificationSubscribeObserver constructor");
        }

        public void onTopicSubscribed(bool success, string message)
        {
            Debug.Log("onTopicSubscribed success:" + success + " message:" + message);
        }
    }
}
