/*
 * Logs the winner-status answer from Java. Java calls onSuccess or onFailure with a message
 * string, and each handler writes that message to the log.
 */
using UnityEngine;

namespace SydaTec
{
	public class IsWinnerObserver:AndroidJavaProxy
	{
		public IsWinnerObserver():base("com.beltarix.rewardsmodule.IsWinnerObserver")
		{
			Debug.Log("IsWinnerObserver constructor");
		}
		 public void onSuccess(string message){
			Debug.Log ("IsWinnerObserver onSuccess "+message);
		}
		public void onFailure(string message){
			Debug.Log ("IsWinnerObserver onFailure "+message);
		}
	}
}
