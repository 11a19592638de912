/*
 * Receives, through Unity's Java proxy, whether the winner details were submitted, and logs the
 * boolean it gets.
 */
using UnityEngine;

namespace SydaTec
{
	public class CheckWinnerDetailsSubmitted : AndroidJavaProxy
	{
		public CheckWinnerDetailsSubmitted():base("com.beltarix.rewardsmodule.CheckWinnerDetailsSubmitted")
		{
			Debug.Log("CheckWinnerDetailsSubmitted constructor");
		}
		public void onWinnerDetailsSubmitted(bool success){
			Debug.Log ("CheckWinnerDetailsSubmitted onWinnerDetailsSubmitted "+success);
		}
	}
}
