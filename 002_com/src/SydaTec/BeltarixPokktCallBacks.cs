/*
 * Implements a Java ad-callback interface so the Java side can report video download and playback
 * events into C#. Each handler only writes a log line.
 */
using UnityEngine;

namespace SydaTec{
    public class BeltarixPokktCallBacks : AndroidJavaProxy
    {
        public BeltarixPokktCallBacks() : base("in.co.cc.nsdk.ad.pokkt.BeltarixPokktCallBacks")
        {
            Debug.Log("BeltarixPokktCallBacks constructor");
        }

        public void onDownloadCompleted(float v)
        {
            Debug.Log("onDownloadCompleted :" + v);
        }

        public void onDownloadFailed(string error)
        {
            Debug.Log("onDownloadFailed :" + error);
        }

        public void onVideoClosed(bool b)
        {
            Debug.Log("onVideoClosed :" + b);
        }

        public void onVideoCompleted()
        {
            Debug.Log("onVideoCompleted");
        }

        public void onVideoDisplayed()
        {
            Debug.Log("onVideoDisplayed");
        }

        /// <summary>
        /// videoResponse arrives as a handle to a Java object and is never read, so nothing from
        /// the response reaches the log.
        /// </summary>
        public void onVideoGratified(AndroidJavaObject videoResponse)
        {
            Debug.Log("onVideoGratified");
        }

        public void onVideoSkipped()
        {
            Debug.Log("onVideoSkipped :");
        }
    }
}
