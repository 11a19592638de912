/*
 * Receives incoming notifications from Java and logs their type and sender. The third argument, a
 * Java object, is not read.
 */
using UnityEngine;

namespace SydaTec{
    public class GCMListener : AndroidJavaProxy
    {
        public GCMListener() : base("in.co.cc.nsdk.gcm.GCMListener")
        {
            Debug.Log("GCMListener constructor");
        }

        public void onNotificationRecieved(string type, string senderId, AndroidJavaObject b)
        {
            Debug.Log("GCMListener type:" + type + " senderId:" + senderId);
        }
    }
}
