/*
 * Drives a sign-in button from a reactive signed-in flag. Constructing Init exposes the button's
 * click stream, shows its icon, and builds an animation on the icon's transform. The animation
 * plays only while the user is signed out.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
	public class GpsSignInButtonBinding : MonoBehaviour {
		[SerializeField, NotNull] GameObject _signInButtonIcon = default;
		[SerializeField, NotNull] UIClickForwarder _onClick = default;

		public class Init {
			[HideInInspector] public readonly IObservable<Unit> onClick;

			public Init(
				GpsSignInButtonBinding backing,
				IRxVal<bool> userSignedIn,
				System.Fn<Transform, TweenManager> 
					gpsButtonIconAnimationFn
			) {
				onClick = backing._onClick.onClick;
				var icon = backing._signInButtonIcon;
				icon.SetActive(true);

				var gpsButtonIconAnimation 
					= gpsButtonIconAnimationFn(icon.transform);
				// The subscription is tied to the button's GameObject. Each value of the flag
				// either plays or stops the same animation instance, so it toggles whenever the
				// sign-in state changes.
				userSignedIn.subscribe(backing.gameObject, signedIn => {
					if (Log.d.isDebug()) Log.d.debug(
						$"{nameof(GpsSignInButtonBinding)} {nameof(userSignedIn)}: {signedIn}"
					);
					if (signedIn) {
						// when signed in - stop the animation and set the 
						// icon rotation to identity
						gpsButtonIconAnimation.stop();
						// Applied after stop so the icon is shown unrotated while the user is
						// signed in.
						icon.transform.localRotation = Quaternion.identity;
					}
					else {
						// if not signed in play the animation
						gpsButtonIconAnimation.play();
					}
				});
			}
		}
	}
}
