/*
 * Receives from Java the outcome when a web view closes: a success flag, a result string and the
 * user's total points as a string. All three are only logged.
 */
using UnityEngine;

namespace SydaTec{
    public class WebViewListener : AndroidJavaProxy
    {
        public WebViewListener() : base("in.co.cc.nsdk.reward.WebViewListener")
        {
            Debug.Log("WebViewListener");
        }

        public void onWebViewClosed(bool success, string result, string userTotalPoints)
        {
            Debug.Log("onWebViewClosed Succces: " + success + "result:" + result + " UserTotalPoints" + userTotalPoints);
        }
    }
}
