/*
 * Builds the garage screen's intro animation, in which three scene transforms move in parallel
 * from points left of their current local positions, sharing one ease and duration.
 */
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization
{
   public class CarCustomizationGarageBinding : MonoBehaviour
   {
      #region Unity scene references
      
      [SerializeField, NotNull] private Transform _chains;
      [SerializeField, NotNull] private Transform _chains2;
      [SerializeField, NotNull] private Transform _hook;

      #endregion

      /// <summary>
      /// Start points are computed from each transform's local position at call time. The offsets
      /// are 220, 60 and 95 units along negative x in parent space, so the three pieces travel
      /// different distances over the same duration.
      /// </summary>
      public TweenTimelineElement createIntroAnimation(Ease ease, float duration) {
         return TweenTimeline.parallel(
            Tweener.tweenLocalPositionFrom(_chains, _chains.localPosition + Vector3.left * 220, ease, duration),
            Tweener.tweenLocalPositionFrom(_chains2, _chains2.localPosition + Vector3.left * 60, ease, duration),
            Tweener.tweenLocalPositionFrom(_hook, _hook.localPosition + Vector3.left * 95, ease, duration)
         ).build();
      }
   }
}
