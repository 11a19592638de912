/*
 * Receives the result of an app-attribute fetch from Java through Unity's proxy bridge, which
 * calls onAppAttributeFetched by name, and logs the outcome.
 */
using UnityEngine;

namespace SydaTec{
    public class AppAttributeObserver : AndroidJavaProxy
    {
        public AppAttributeObserver() : base("in.co.cc.nsdk.network.observers.AppAttributeObserver")
        {
            Debug.Log("AppAttributeObserver");
        }

        public void onAppAttributeFetched(bool success, string error)
        {
            Debug.Log("onAppAttributeFetched success:" + success + " error:" + error);
        }
    }
}
