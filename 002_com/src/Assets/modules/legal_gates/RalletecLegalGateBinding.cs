using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// The ralletec partner's consent screen: the player ticks the check mark that agrees to the terms
  /// and the privacy policy, then goes on with the continue button, which works only while the
  /// mark is ticked. The legal texts open in panels; the link opens the partner's page on them.
  /// </summary>
  public class RalletecLegalGateBinding : MonoBehaviour {
    [SerializeField, NotNull] Toggle _checkMark;
    [SerializeField, NotNull] Button _continueButton;
    [SerializeField, NotNull] Button _moreInfoLink;
    [SerializeField] string _moreInfoUrl = "";
    [SerializeField, NotNull] RalletecLegalInfoBinding _infoBinding;

    public class Init {
      public readonly RalletecLegalInfoBinding.Init infoBinding;
      /// <summary>Completes when the player gives consent.</summary>
      public readonly Future<Unit> consent;

      public Init(RalletecLegalGateBinding backing, Act<string> openUrl) {
        infoBinding = new RalletecLegalInfoBinding.Init(backing._infoBinding);
        backing._checkMark.isOn = false;
        backing._continueButton.interactable = false;
        backing._checkMark.onValueChanged.AddListener(ticked => backing._continueButton.interactable = ticked);
        backing._moreInfoLink.onClick.AddListener(() => openUrl(backing._moreInfoUrl));
        consent = Future<Unit>.async(p => backing._continueButton.onClick.AddListener(() => {
          if (backing._checkMark.isOn) p.tryComplete(F.unit);
        }));
      }
    }
  }
}
