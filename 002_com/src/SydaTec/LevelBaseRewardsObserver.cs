/*
 * Carries the level-based rewards result from Java into C# as a success or a failure message. Both
 * handlers only log the message, prefixed with the class name.
 */
using UnityEngine;

namespace SydaTec
{
	public class LevelBaseRewardsObserver:AndroidJavaProxy
	{
		public LevelBaseRewardsObserver():base("com.beltarix.rewardsmodule.LevelBaseRewardsObserver")
		{
			Debug.Log("LevelBaseRewardsObserver constructor");
		}
		 public void onSuccess(string message){
			Debug.Log ("LevelBaseRewardsObserver onSuccess "+message);
		}
		public void onFailure(string message){
			Debug.Log ("LevelBaseRewardsObserver onFailure "+message);
		}
	}
}
