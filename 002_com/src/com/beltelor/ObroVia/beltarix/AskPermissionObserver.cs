/*
 * Receives the Java permission callback through a Unity proxy and republishes its success flag on
 * a subject that C# code can subscribe to.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using Debug = UnityEngine.Debug;

namespace com.beltelor.ObroVia.beltarix
{
	public class AskPermissionObserver : AndroidJavaProxy
	{
		public readonly Subject<bool> onAskPermissionCalled = new Subject<bool>();

		public AskPermissionObserver() : base("com.beltarix.mopub.observers.AskPermissionObserver") {
			Debug.Log("AskPermissionObserver constructor");
		}
		
		/// <summary>
		/// Java invokes this by name through the proxy, so renaming it breaks the callback.
		/// </summary>
		public void onAskPermission(bool success)
		{
			if (Log.d.isDebug()) Log.d.debug($"Beltarix mopub ${nameof(AskPermissionObserver)} #onAskPermission -> success: {success}");
			onAskPermissionCalled.push(success);
		}
	}
}
