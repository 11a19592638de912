/*
 * Receives a user leaderboard fetch result from Java. The leaderboard arrives as a plain message
 * string, which is logged unparsed alongside the success flag.
 */
using UnityEngine;

namespace SydaTec{
    public class UserLeaderBoardObserver : AndroidJavaProxy
    {
        public UserLeaderBoardObserver() : base("in.co.cc.nsdk.network.observers.UserLeaderBoardObserver")
        {
            Debug.Log("UserLeaderBoardObserver constructor");
        }

        public void onUserLeaderBoardFetched(bool success, string message)
        {
            Debug.Log("UserLeaderBoardObserver success:" + success + " message:" + message);
        }
    }
}
