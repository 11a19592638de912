using System;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.unity_serialization;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>What the play UI shows and plays when the car does a flip or a wheelie.</summary>
  public class TricksBinding : MonoBehaviour {
    [SerializeField, NotNull] GameObject _container;
    [SerializeField, NotNull] TrickAnimation _backFlipAnim, _frontFlipAnim;
    [SerializeField, NotNull] DOTweenAnimation _wheelieAnim;
    [SerializeField, NotNull] SoundInfo _backFlipSound, _frontFlipSound, _wheelieSound;

    public GameObject container => _container;
    public TrickAnimation backFlipAnim => _backFlipAnim;
    public TrickAnimation frontFlipAnim => _frontFlipAnim;
    public DOTweenAnimation wheelieAnim => _wheelieAnim;
    public SoundInfo backFlipSound => _backFlipSound;
    public SoundInfo frontFlipSound => _frontFlipSound;
    public SoundInfo wheelieSound => _wheelieSound;
  }

  /// <summary>A trick's icon and text, which play their animations from the start each time the trick is done.</summary>
  public class TrickAnimation : MonoBehaviour {
    [SerializeField, NotNull] DOTweenAnimation _iconAnim;
    [SerializeField, NotNull] Graphic _textGraphic;

    public DOTweenAnimation iconAnim => _iconAnim;
    public Graphic textGraphic => _textGraphic;

    public void runAnimations() {
      gameObject.SetActive(true);
      foreach (var anim in GetComponentsInChildren<DOTweenAnimation>()) anim.DORestart();
    }
  }

  [Serializable] public class TricksBindingOption : UnityOption<TricksBinding> {}
}
