/*
 * Carries the leaderboard rewards result from Java into C# as a success or a failure message. Both
 * handlers only log the message, prefixed with the class name.
 */
using UnityEngine;
namespace SydaTec
{
	public class LeaderboardRewardsObserver:AndroidJavaProxy
	{
		public LeaderboardRewardsObserver():base("com.beltarix.rewardsmodule.LeaderboardRewardsObserver")
		{
			Debug.Log("LeaderboardRewardsObserver constructor");
		}
		 public void onSuccess(string message){
			Debug.Log ("LeaderboardRewardsObserver onSuccess "+message);
		}
		public void onFailure(string message){
			Debug.Log ("LeaderboardRewardsObserver onFailure "+message);
		}
	}
}
