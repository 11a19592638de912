/*
 * Receives the level-based winner result from Java as a success or a failure message. Each handler
 * logs that message, prefixed with the class name.
 */
using UnityEngine;

namespace SydaTec
{
	public class LevelBaseWinnerObserver:AndroidJavaProxy
	{
		public LevelBaseWinnerObserver():base("com.beltarix.rewardsmodule.LevelBaseWinnerObserver")
		{
			Debug.Log("LevelBaseWinnerObserver constructor");
		}
		 public void onSuccess(string message){
			Debug.Log ("LevelBaseWinnerObserver onSuccess "+message);
		}
		public void onFailure(string message){
			Debug.Log ("LevelBaseWinnerObserver onFailure "+message);
		}
	}
}
