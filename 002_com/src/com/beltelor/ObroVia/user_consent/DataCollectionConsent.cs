using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Data;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.user_consent {
  /// <summary>
  /// Whether the player's data may be collected, from where the player is, how old the player is
  /// and what the player answered. A player in a GDPR country, or one whose country is not known,
  /// needs a "yes" to the GDPR question and must be at least the country's age of digital consent;
  /// elsewhere the player must be at least 13. Until the age is known, nothing is collected, unless
  /// the player gave consent on a consent screen (canConsent).
  /// </summary>
  public sealed class DataCollectionConsent {
    /// <summary>The player's answer to the GDPR question, kept across launches.</summary>
    public static readonly PrefVal<Option<bool>> gdprAnswer =
      PrefVal.player.custom("obrovia-gdpr-consent", F.none<bool>(), SerializedRW.opt(SerializedRW.boolean));

    /// <summary>GDPR countries (the EU, the EEA and the UK) with their age of digital consent where it is not 16.</summary>
    public static readonly ImmutableDictionary<string, int> gdprCountryConsentAges = new[] {
      "AT:14", "BE:13", "BG:14", "CY:14", "CZ:15", "DE:16", "DK:13", "EE:13", "ES:14", "FI:13",
      "FR:15", "GR:15", "HR:16", "HU:16", "IE:16", "IT:14", "LT:14", "LU:16", "LV:13", "MT:13",
      "NL:16", "PL:16", "PT:13", "RO:16", "SE:13", "SI:15", "SK:16", "IS:13", "LI:16", "NO:13",
      "GB:13"
    }.ToImmutableDictionary(s => s.Substring(0, 2), s => int.Parse(s.Substring(3)));

    public readonly Option<GeocodingResult> location;
    public readonly bool consentGiven;
    readonly IRxRef<Option<Age>> _age;

    public readonly IRxVal<bool> analyticsDataCollectionAllowed, adTargetingDataCollectionAllowed,
      dataMonetizationAllowed;

    DataCollectionConsent(Option<GeocodingResult> location, Option<Age> age, bool consentGiven) {
      this.location = location;
      this.consentGiven = consentGiven;
      _age = RxRef.a(age);
      analyticsDataCollectionAllowed = _age.zip(gdprAnswer, allowed);
      adTargetingDataCollectionAllowed = analyticsDataCollectionAllowed;
      dataMonetizationAllowed = analyticsDataCollectionAllowed;
    }

    /// <summary>From where the player is and the birth date that the age gate asked for, if it did.</summary>
    public static DataCollectionConsent ageDependant(Option<GeocodingResult> location, Option<DateTime> bornOn) =>
      new DataCollectionConsent(location, bornOn.map(calculateAge), consentGiven: false);

    /// <summary>For a player who gave consent on a consent screen without telling the age.</summary>
    public static DataCollectionConsent canConsent(Option<GeocodingResult> location) =>
      new DataCollectionConsent(location, F.none<Age>(), consentGiven: true);

    public static Age calculateAge(DateTime dateOfBirth) => Age.fromBirthDate(dateOfBirth, DateTime.Today);

    public IRxVal<Option<Age>> age => _age;

    public void setAge(DateTime bornOn) => _age.value = calculateAge(bornOn).some();

    public bool inGDPRCountry => location.fold(true, l => gdprCountryConsentAges.ContainsKey(l.countryCode));

    public int consentAge =>
      location.fold(
        Age.GDPR_CONSENT_AGE,
        l => gdprCountryConsentAges.TryGetValue(l.countryCode, out var age) ? age : Age.CONSENT_AGE
      );

    bool allowed(Option<Age> age, Option<bool> gdpr) {
      var ageAllows = age.fold(consentGiven, a => a.value >= consentAge);
      var gdprAllows = !inGDPRCountry || gdpr.exists(true);
      return ageAllows && gdprAllows;
    }

    /// <summary>Some for a player to whom the GDPR applies.</summary>
    public Option<GDPR> asGDPR => inGDPRCountry ? new GDPR(this).some() : F.none<GDPR>();

    public sealed class GDPR {
      public readonly DataCollectionConsent consent;

      public GDPR(DataCollectionConsent consent) { this.consent = consent; }

      /// <summary>True until the player answers the GDPR question.</summary>
      public bool needsGDPRConsent => gdprAnswer.value.isNone;

      public void answer(bool agreed) => gdprAnswer.value = agreed.some();

      public override string ToString() => $"{nameof(GDPR)}(answer: {gdprAnswer.value})";
    }

    public override string ToString() =>
      $"{nameof(DataCollectionConsent)}(location: {location}, age: {_age.value}, " +
      $"consentGiven: {consentGiven}, gdprAnswer: {gdprAnswer.value}, " +
      $"analyticsDataCollectionAllowed: {analyticsDataCollectionAllowed.value})";
  }
}
