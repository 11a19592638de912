/*
 * Lets Java report the result of an app deletion request. Unity routes the call to onAppDeleted by
 * name, which logs the success flag and the message.
 */
using UnityEngine;

namespace SydaTec{
    public class DeleteAppObserver : AndroidJavaProxy
    {
        public DeleteAppObserver() : base("in.co.cc.nsdk.network.observers.DeleteAppObserver")
        {
            Debug.Log("DeleteAppObserver constructor");
        }

        public void onAppDeleted(bool success, string message)
        {
            Debug.Log("onAppDeleted success:" + success + " message:" + message);
        }
    }
}
