/*
 * Logs the result of an achievement unlock reported from Java. Only the flag and the response
 * string are printed; the Java object argument is left unread.
 */
using UnityEngine;

namespace SydaTec{
    public class UnlockObserver : AndroidJavaProxy
    {
        public UnlockObserver() : base("in.co.cc.nsdk.network.observers.achievemnts.UnlockObserver")
        {
            Debug.Log("UnlockObserver constructor");
        }

        public void onUnlocked(bool success, AndroidJavaObject a, string response)
        {
            Debug.Log("onUnlocked success:" + success + " response:" + response);
        }
    }
}
