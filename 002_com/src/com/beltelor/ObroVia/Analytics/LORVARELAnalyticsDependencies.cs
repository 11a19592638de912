/*
 * Holds the analytics clients and configuration as one immutable value: a GA client, optional
 * Firebase and Flurry clients, crunchy parameters and settings, each assigned once by the
 * constructor into a readonly field. Equality, hashing and ToString all cover the same five
 * fields, so two bundles built from equal parts compare equal and hash alike.
 */
using System;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsDependencies : IEquatable<LORVARELAnalyticsDependencies> {
    public readonly IGAClient gaClient;
    public readonly Option<IFirebaseAnalytics> firebaseAnalytics;
    public readonly Option<IFlurryAgent> flurry;
    public readonly CrunchyParams crunchy;
    public readonly LORVARELAnalyticsSettings settings;

    public LORVARELAnalyticsDependencies(
      IGAClient gaClient, Option<IFirebaseAnalytics> firebaseAnalytics, Option<IFlurryAgent> flurry,
      CrunchyParams crunchy, LORVARELAnalyticsSettings settings
    ) {
      this.gaClient = gaClient;
      this.firebaseAnalytics = firebaseAnalytics;
      this.flurry = flurry;
      this.crunchy = crunchy;
      this.settings = settings;
    }

    public override string ToString() =>
      $"LORVARELAnalyticsDependencies(gaClient: {gaClient}, firebaseAnalytics: {firebaseAnalytics}, " +
      $"flurry: {flurry}, crunchy: {crunchy}, settings: {settings})";

    /// <summary>
    /// Folds the five field hashes in declaration order, multiplying the running value by 397
    /// before each XOR. A null gaClient or settings contributes 0.
    /// </summary>
    public override int GetHashCode() {
      var hash = 0;
      hash = hash * 397 ^ (gaClient == null ? 0 : gaClient.GetHashCode());
      hash = hash * 397 ^ firebaseAnalytics.GetHashCode();
      hash = hash * 397 ^ flurry.GetHashCode();
      hash = hash * 397 ^ crunchy.GetHashCode();
      hash = hash * 397 ^ (settings == null ? 0 : settings.GetHashCode());
      return hash;
    }

    /// <summary>
    /// Compares the same five fields GetHashCode uses, which keeps equal objects hashing alike.
    /// gaClient and settings go through static object.Equals, which treats two nulls as equal and
    /// one null as unequal.
    /// </summary>
    public bool Equals(LORVARELAnalyticsDependencies other) {
      if (ReferenceEquals(other, null)) return false;
      return
        Equals(gaClient, other.gaClient)
        && firebaseAnalytics.Equals(other.firebaseAnalytics)
        && flurry.Equals(other.flurry)
        && crunchy.Equals(other.crunchy)
        && Equals(settings, other.settings);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is LORVARELAnalyticsDependencies && Equals((LORVARELAnalyticsDependencies) obj);
    }

    /// <summary>
    /// Static object.Equals handles a null on either side before the overridden Equals is reached,
    /// so two null operands count as equal.
    /// </summary>
    public static bool operator ==(LORVARELAnalyticsDependencies left, LORVARELAnalyticsDependencies right) =>
      Equals(left, right);

    public static bool operator !=(LORVARELAnalyticsDependencies left, LORVARELAnalyticsDependencies right) =>
      !Equals(left, right);
  }
}
