/*
 * Logs the result of a user profile update that Java reports through onUserUpdated. The success
 * flag and the message are written together.
 */
using UnityEngine;

namespace SydaTec{
    public class UpdateUserProfileObserver : AndroidJavaProxy
    {
        public UpdateUserProfileObserver() : base("in.co.cc.nsdk.network.observers.UpdateUserProfileObserver")
        {
            Debug.Log("UpdateUserProfileObserver constructor");
        }

        public void onUserUpdated(bool success, string message)
        {
            Debug.Log("onUserUpdated success:" + success + " message:" + message);
        }
    }
}
