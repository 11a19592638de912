/*
 * Receives from Java whether the phone contacts upload succeeded, and logs the flag together with
 * the returned message.
 */
using UnityEngine;

namespace SydaTec{
    public class UploadPhoneContactsObserver:AndroidJavaProxy
	{
		public UploadPhoneContactsObserver():base("in.co.cc.nsdk.network.observers.UploadPhoneContactsObserver")
		{
			Debug.Log("UploadPhoneContactsObserver constructor");
		}

		public void onPhoneContactsUploaded(bool success, string message)
		{
			Debug.Log("onPhoneContactsUploaded success:" + success + " message:" + message);
		}
	}
}
