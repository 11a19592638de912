/*
 * Receives an API init callback, passes a Java interface name to its base, logs the result and
 * forwards it to onApiInitCalled subscribers.
 */
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Android;
using UnityEngine;

namespace SydaTec
{
	public class InitApiObserver : JavaProxy
	{
		public InitApiObserver() : base("in.co.cc.nsdk.network.observers.InitApiObserver"){
			Debug.Log("InitApiObserver constructor");
		}

		public void onApiInit(bool success, string message){
			Debug.Log("onAPiInit success:"+success+" message:"+message);
			// Skipped when nobody subscribed, since invoking a null event throws.
			if(onApiInitCalled != null)
				onApiInitCalled(success,message);
		}
		public delegate void ApiInit(bool success,string message);
		public event ApiInit onApiInitCalled;
	}
}
