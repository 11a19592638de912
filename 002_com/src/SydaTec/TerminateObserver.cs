/*
 * Receives the result of a terminate request from Java and logs its success flag and message;
 * nothing else here reacts to it.
 */
using UnityEngine;

namespace SydaTec{
    public class TerminateObserver : AndroidJavaProxy
    {
        public TerminateObserver() : base("in.co.cc.nsdk.network.observers.TerminateObserver")
        {
            Debug.Log("TerminateObserver constructor");
        }

        public void onTerminated(bool success, string message)
        {
            Debug.Log("onTerminated success:" + success + " message:" + message);
        }
    }
}
