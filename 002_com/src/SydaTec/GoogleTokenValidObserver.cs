/*
 * Receives a token verification result from Java through Unity's proxy bridge and logs whether it
 * succeeded, together with any error text.
 */
using UnityEngine;

namespace SydaTec{
    public class GoogleTokenValidObserver : AndroidJavaProxy
    {
        public GoogleTokenValidObserver() : base("in.co.cc.nsdk.network.observers.GoogleTokenValidObserver")
        {
            Debug.Log("GoogleTokenValidObserver constructor");
        }

        public void onTokenVerified(bool success, string error)
        {
            Debug.Log("onTokenVerified Success:" + success + "Error:" + error);
        }
    }
}
