/*
 * Bridges a Java winner-check callback into C#. Java invokes onSuccess or onFailure by name, and
 * each only logs; the failure's dates and remaining time are ignored.
 */
using UnityEngine;
namespace SydaTec
{
	public class CheckIfWinnerObserver : AndroidJavaProxy
	{
		public CheckIfWinnerObserver():base("com.beltarix.rewardsmodule.CheckIfWinnerObserver")
		{
			Debug.Log("CheckIfWinnerObserver constructor");
		}
		public void  onSuccess(){		
			Debug.Log ("CheckIfWinnerObserver onSuccess");
		}
		public void onFailure(string startDate, string endDate, long remainingTime)
		{
			Debug.Log ("CheckIfWinnerObserver onFailure");
		}
	}
}
