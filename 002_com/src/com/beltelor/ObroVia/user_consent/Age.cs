using System;

namespace com.beltelor.ObroVia.user_consent {
  public enum Gender : byte { Male, Female }

  /// <summary>The player's age in whole years.</summary>
  public struct Age : IEquatable<Age>, IComparable<Age> {
    /// <summary>Below this age a child's data may not be collected without a parent (COPPA).</summary>
    public const int CONSENT_AGE = 13;
    /// <summary>The age of digital consent that the GDPR sets where a country sets no other.</summary>
    public const int GDPR_CONSENT_AGE = 16;

    public readonly int value;

    public Age(int value) {
      if (value < 0) throw new ArgumentOutOfRangeException(nameof(value), value, "An age is not negative");
      this.value = value;
    }

    /// <summary>Whole years from the birth date to the given day; a birthday counts from its day.</summary>
    public static Age fromBirthDate(DateTime bornOn, DateTime today) {
      var years = today.Year - bornOn.Year;
      if (today.Month < bornOn.Month || (today.Month == bornOn.Month && today.Day < bornOn.Day)) years--;
      return new Age(Math.Max(0, years));
    }

    public int CompareTo(Age other) => value.CompareTo(other.value);
    public bool Equals(Age other) => value == other.value;
    public override bool Equals(object obj) => obj is Age a && Equals(a);
    public override int GetHashCode() => value;
    public override string ToString() => $"{nameof(Age)}({value})";
  }
}
