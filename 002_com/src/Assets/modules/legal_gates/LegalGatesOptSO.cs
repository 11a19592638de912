using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.legal_gates {
  /// <summary>
  /// Which legal gates the build shows before the game starts: the ralletec partner's single check
  /// mark consent, or the maker's own age gate followed, for GDPR countries, by the GDPR question.
  /// The build's asset holds the ralletec consent.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/Legal Gates")]
  public class LegalGatesOptSO : ScriptableObject {
    [SerializeField, NotNull] UnityOptionLegalGates _legalGatesOpt = new UnityOptionLegalGates(
      new LegalGates(new RalletecLegalGatePrefab()).some()
    );

    public UnityOptionLegalGates legalGatesOpt => _legalGatesOpt;
  }

  [Serializable]
  public class LegalGates {
    [SerializeField, NotNull] UnityEitherLegalGates _value = new UnityEitherLegalGates();

    public LegalGates() {}

    public LegalGates(RalletecLegalGatePrefab ralletec) {
      _value = new UnityEitherLegalGates(Either<RalletecLegalGatePrefab, LORVARELLegalGates>.Left(ralletec));
    }

    public LegalGates(LORVARELLegalGates lorvarel) {
      _value = new UnityEitherLegalGates(Either<RalletecLegalGatePrefab, LORVARELLegalGates>.Right(lorvarel));
    }

    public Either<RalletecLegalGatePrefab, LORVARELLegalGates> value => _value.value;

    public override string ToString() => $"{nameof(LegalGates)}({value})";
  }

  /// <summary>The maker's own gates: the consent and age gate, and the GDPR question.</summary>
  [Serializable]
  public class LORVARELLegalGates {
    [SerializeField, NotNull] AgeGateBindingPrefab _ageGatesPrefab = new AgeGateBindingPrefab();
    [SerializeField, NotNull] GDPRConsentBindingPrefab _gdprConsentBindingPrefab = new GDPRConsentBindingPrefab();

    public AgeGateBindingPrefab ageGatesPrefab => _ageGatesPrefab;
    public GDPRConsentBindingPrefab gdprConsentBindingPrefab => _gdprConsentBindingPrefab;
  }

  [Serializable] public class RalletecLegalGatePrefab : TagPrefab<RalletecLegalGateBinding> {}
  [Serializable] public class AgeGateBindingPrefab : TagPrefab<AgeGateBinding> {}
  [Serializable] public class GDPRConsentBindingPrefab : TagPrefab<GDPRConsentBinding> {}

  [Serializable]
  public class UnityEitherLegalGates : UnityEither<RalletecLegalGatePrefab, LORVARELLegalGates> {
    public UnityEitherLegalGates() {}
    public UnityEitherLegalGates(Either<RalletecLegalGatePrefab, LORVARELLegalGates> either) : base(either) {}
  }

  [Serializable]
  public class UnityOptionLegalGates : UnityOption<LegalGates> {
    public UnityOptionLegalGates() {}
    public UnityOptionLegalGates(Option<LegalGates> value) : base(value) {}
  }
}
