using System;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Screens {
  [Serializable]
  public class MascotPrefab : TagPrefab<Mascot> {}

  /// <summary>The character that asks the player to rate the game, with the animations it plays.</summary>
  public class Mascot : MonoBehaviour {
    [SerializeField, NotNull] SkeletonAnimation _skeleton;
    [SerializeField, SpineAnimation(dataField: nameof(_skeleton))] string
      _movedOutAnimation, _movedInAnimation, _talkingAnimation, _jumpingAnimation, _sadAnimation,
      _thankYouAnimation;

    public string movedOutAnimation => _movedOutAnimation;
    public string movedInAnimation => _movedInAnimation;
    public string talkingAnimation => _talkingAnimation;
    public string jumpingAnimation => _jumpingAnimation;
    public string sadAnimation => _sadAnimation;
    public string thankYouAnimation => _thankYouAnimation;

    public void setActive(bool active) => gameObject.SetActive(active);

    /// <summary>Plays the animation over and over until another one is run.</summary>
    public void runMascotAnimation(string animation) => _skeleton.state.SetAnimation(0, animation, loop: true);
  }
}
