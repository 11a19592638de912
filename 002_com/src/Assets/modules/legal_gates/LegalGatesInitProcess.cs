using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.legal_gates {
  /// <summary>The maker's own gates before the game: consent to the terms, then the player's age.</summary>
  public static class LegalGatesInitProcess {
    /// <summary>The birth date that the age gate was given, kept across launches.</summary>
    public static readonly PrefVal<Option<DateTime>> age =
      PrefVal.player.custom("legal-gates-born-on", F.none<DateTime>(), SerializedRW.opt(SerializedRW.dateTime));

    /// <summary>
    /// Completes with the player's birth date: the kept one, or the one the player gives on the
    /// gate, which is made only then, kept and destroyed when done.
    /// </summary>
    public static Future<DateTime> startConsentAndAgeGate(Fn<AgeGateBinding> clonedPrefab, LORVARELAnalytics analytics) {
      foreach (var bornOn in age.value) return Future.successful(bornOn);
      var binding = clonedPrefab();
      return Future<DateTime>.async(p => {
        var init = new AgeGateBinding.Init(binding, DateTime.Today.Year);
        init.bornOn.onComplete(bornOn => {
          age.value = bornOn.some();
          analytics.report(new AE_Generic(AE_Generic.Kind.AgeGatePassed));
          UnityEngine.Object.Destroy(binding.gameObject);
          p.complete(bornOn);
        });
      });
    }
  }

  /// <summary>
  /// The consent and age gate: the player agrees to the terms, then picks the year of birth with the
  /// arrow buttons and confirms it.
  /// </summary>
  public class AgeGateBinding : MonoBehaviour {
    public const int OLDEST = 100;

    [SerializeField, NotNull] GameObject _consentPage, _agePage;
    [SerializeField, NotNull] Button _agree, _earlier, _later, _confirm;
    [SerializeField, NotNull] Text _year;

    public class Init {
      public readonly Future<DateTime> bornOn;

      public Init(AgeGateBinding backing, int thisYear) {
        var year = thisYear - Age.CONSENT_AGE;
        void show() => backing._year.text = year.ToString();
        backing._consentPage.SetActive(true);
        backing._agePage.SetActive(false);
        show();
        backing._agree.onClick.AddListener(() => {
          backing._consentPage.SetActive(false);
          backing._agePage.SetActive(true);
        });
        backing._earlier.onClick.AddListener(() => { year = Math.Max(thisYear - OLDEST, year - 1); show(); });
        backing._later.onClick.AddListener(() => { year = Math.Min(thisYear, year + 1); show(); });
        bornOn = Future<DateTime>.async(p => backing._confirm.onClick.AddListener(() => p.tryComplete(new DateTime(year, 1, 1))));
      }
    }
  }

  /// <summary>The GDPR question: whether the player lets the game collect data.</summary>
  public static class GDPRConsent {
    /// <summary>
    /// Completes with the player's answer, which is kept as the GDPR answer; the gate is destroyed
    /// when answered.
    /// </summary>
    public static Future<bool> startGDPRGate(GDPRConsentBinding clonedGdprConsentGate, Option<LORVARELAnalytics> attachToAnalytics) =>
      Future<bool>.async(p => {
        void answer(bool agreed) {
          if (p.future.isCompleted) return;
          DataCollectionConsent.gdprAnswer.value = agreed.some();
          foreach (var analytics in attachToAnalytics)
            analytics.report(new AE_Generic(agreed ? AE_Generic.Kind.GDPRAccepted : AE_Generic.Kind.GDPRDeclined));
          UnityEngine.Object.Destroy(clonedGdprConsentGate.gameObject);
          p.complete(agreed);
        }
        clonedGdprConsentGate.agree.onClick.AddListener(() => answer(true));
        clonedGdprConsentGate.decline.onClick.AddListener(() => answer(false));
      });
  }

  public class GDPRConsentBinding : MonoBehaviour {
    [SerializeField, NotNull] Button _agree, _decline;

    public Button agree => _agree;
    public Button decline => _decline;
  }
}
