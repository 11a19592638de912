using System;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  /// <summary>The race's place, with the trophy of that place, shown before the winnings.</summary>
  public class WinningBoxRc : MonoBehaviour {
    [NotNull] public Image background, placeTrophy;
    [NotNull] public Text placeText;
    [NotNull] public DOTweenAnimation trophyAnimation, placeTextAnimation;
    [NotNull] public Trophies trophies = new Trophies();

    [Serializable]
    public class Trophy {
      [SerializeField, NotNull] Sprite _trophySprite;
      [SerializeField] float _percentFromCoinsReward = 1;

      public Sprite trophySprite => _trophySprite;
      /// <summary>The part of the level's coins that this place wins.</summary>
      public float percentFromCoinsReward => _percentFromCoinsReward;
    }

    /// <summary>The trophies of the first places, the first place's first.</summary>
    [Serializable]
    public class Trophies {
      [SerializeField, NotNull] Trophy[] _byPlace = new Trophy[0];

      public Option<Trophy> trophyByPlace(FinishData finish) => _byPlace.get((int) finish.place - 1);
    }
  }
}
