/*
 * Receives nearby data from Java as a string plus a success flag, and logs both. The string is not
 * parsed here.
 */
using UnityEngine;

namespace SydaTec{
    public class NearByObserver : AndroidJavaProxy
    {
        public NearByObserver() : base("in.co.cc.nsdk.network.observers.NearByObserver")
        {
            Debug.Log("NearByObserver constructor");
        }

        public void onNearByFetched(bool success, string nearByData)
        {
            Debug.Log("NearByObserver success:" + success + " message:" + nearByData);
        }
    }
}
