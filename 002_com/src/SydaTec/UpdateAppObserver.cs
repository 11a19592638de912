/*
 * Receives the result of an app update request from Java through onAppUpdated, and logs its
 * success flag and message.
 */
using UnityEngine;

namespace SydaTec{
    public class UpdateAppObserver : AndroidJavaProxy
    {
        public UpdateAppObserver() : base("in.co.cc.nsdk.network.observers.UpdateAppObserver")
        {
            Debug.Log("UpdateAppObserver constructor");
        }

        public void onAppUpdated(bool success, string message)
        {
            Debug.Log("onAppUpdated success:" + success + " message:" + message);
        }
    }
}
