/*
 * Implements a Java video-ad callback interface. Java calls these parameterless methods when an ad
 * starts; reaches a quarter, half and three quarters of playback; finishes; is clicked or closed;
 * becomes skippable; or errors. Each handler only logs the event name.
 */
using UnityEngine;

namespace SydaTec{
    public class SeventyNineCallback : AndroidJavaProxy
    {
        public SeventyNineCallback() : base("in.co.cc.nsdk.ad.seventynine.SeventyNineCallback")
        {
            Debug.Log("SeventyNineCallback constructor");
        }

        public void onAdStarted()
        {
            Debug.Log("onAdStarted");
        }

        public void onVideoView25()
        {
            Debug.Log("onVideoView25 ");
        }

        public void onVideoView50()
        {
            Debug.Log("onVideoView50");
        }

        public void onVideoView75()
        {
            Debug.Log("oonVideoView75");
        }

        public void onAdFinished()
        {
            Debug.Log("onAdFinished");
        }

        public void onClosed()
        {
            Debug.Log("onClosed");
        }

        public void onAdClicked()
        {
            Debug.Log("onAdClicked");
        }

        public void onSkipEnabled()
        {
            Debug.Log("onSkipEnabled");
        }

        /// <summary>
        /// No error details reach C#, because the Java call passes no arguments.
        /// </summary>
        public void onErrorReceived()
        {
            Debug.Log("onErrorReceived");
        }
    }
}
