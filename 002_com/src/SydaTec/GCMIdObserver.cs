/*
 * Implements a Java interface nested inside GCMUtil, hence the '$' in its name. Logs whether an id
 * was obtained and what its value is.
 */
using UnityEngine;

namespace SydaTec{
    public class GCMIdObserver : AndroidJavaProxy
    {
        public GCMIdObserver() : base("in.co.cc.nsdk.utils.GCMUtil$GCMIdObserver")
        {
            Debug.Log("GCMIdObserver constructor");
        }

        public void onGCMIdObtained(bool success, string id)
        {
            Debug.Log("GCMListener success:" + success + " Id:" + id);
        }
    }
}
