/*
 * Logs the result of an achievement increment reported from Java. The Java object in the middle
 * argument is left untouched; only the success flag and the response are logged.
 */
using UnityEngine;

namespace SydaTec{
    public class IncrementObserver : AndroidJavaProxy
    {
        public IncrementObserver() : base("in.co.cc.nsdk.network.observers.achievemnts.IncrementObserver")
        {
            Debug.Log("IncrementObserver constructor");
        }

        public void onIncremented(bool success, AndroidJavaObject a, string response)
        {
            Debug.Log("onIncremented success:" + success + " response:" + response);
        }
    }
}
