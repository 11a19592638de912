/*
 * Holds scene references for a winnings box: its car button, closed-box object, pop animation,
 * opening and glitter particle effects, coin clicker and extra box animations, plus the number of
 * coins to spawn. It has no behaviour of its own.
 */
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  public class WinningsBox : MonoBehaviour {
    [NotNull] public CarButtonWon carButton;
    [NotNull] public GameObject boxClosed;
    [NotNull] public DOTweenAnimation boxPopAnimation;
    [NotNull] public ParticleSystem openingFlash;
    [NotNull] public ParticleSystem openingFlashBang;
    [NotNull] public ParticleSystem glitter;
    [NotNull] public CoinClicker coinsToClick;
    [NotNull] public DOTweenAnimation[] enabledBoxAnimations = F.emptyArray<DOTweenAnimation>();
    public int coinsToSpawn;
  }
}
