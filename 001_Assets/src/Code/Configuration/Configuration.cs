/*
 * Holds game configuration values as small serializable structs: single-value wrappers for a hero
 * damage multiplier and a rewarded-ad coin amount, a level config that may carry a damage
 * multiplier, and coin settings with nested lottery prices. Each struct pairs Unity-serializable
 * fields with value equality, a hash code and == and != operators that all go through the typed
 * Equals, so the three always agree. Hash codes fold fields in declaration order by multiplying by
 * 397 and XOR-ing, inside unchecked so overflow wraps instead of throwing.
 */
using System;
using UnityEngine;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.unity_serialization;
using GenerationAttributes;
using com.beltelor.LORVARELLib.Functional;


namespace Assets.Code.Configuration {
    /// <summary>
    /// Wraps one float so a damage multiplier can't be mixed up with other floats; the private
    /// field is still set by Unity's serializer through SerializeField, while code only reads it
    /// through value.
    /// </summary>
    [Serializable]
    public struct HeroDamageMultiplier : IEquatable<HeroDamageMultiplier> {
        [SerializeField] private float _value;

        public HeroDamageMultiplier(float _value) {
            this._value = _value;
        }
        
        public override string ToString() => $"HeroDamageMultiplier(_value: {_value})";
        
        public override int GetHashCode() {
            unchecked {
                var hashCode = 0;
                // Starting from zero, the first step reduces to the float's own hash, so the
                // wrapper hashes the same as its raw value.
                hashCode = (hashCode * 397) ^ _value.GetHashCode();
                return hashCode;
            }
        }
        
        /// <summary>
        /// Uses float.Equals rather than ==, so two NaN values compare equal here and the result
        /// stays consistent with GetHashCode.
        /// </summary>
        public bool Equals(
            HeroDamageMultiplier other
        ) => 
            _value.Equals(other._value)
        ;
        
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            // A boxed value of any other type, including a raw float, is never equal even if the
            // number matches.
            return obj is HeroDamageMultiplier && Equals((HeroDamageMultiplier) obj);
        }
        
        public static bool operator == (
            HeroDamageMultiplier left, 
            HeroDamageMultiplier right
        ) => left.Equals(right);
        
        public static bool operator != (
            HeroDamageMultiplier left, 
            HeroDamageMultiplier right
        ) => !left.Equals(right);
        
        public float value => _value;
        
    }
    
    [System.Serializable]
    public class UnityOptionHeroDamageMultiplier : UnityOption<HeroDamageMultiplier> {
        public UnityOptionHeroDamageMultiplier(Option<HeroDamageMultiplier> value) : base(value) {
        }
    }

    [Serializable]
    public struct FreeCoinsForRewardedAd : IEquatable<FreeCoinsForRewardedAd> {
        [SerializeField] private int _value;

        public FreeCoinsForRewardedAd(int _value) {
            this._value = _value;
        }
        
        public override string ToString() => $"FreeCoinsForRewardedAd(_value: {_value})";
        
        public override int GetHashCode() {
            unchecked {
                var hashCode = 0;
                // Reduces to the raw int, so a wrapper of 50 hashes to 50.
                hashCode = (hashCode * 397) ^ _value;
                return hashCode;
            }
        }
        
        public bool Equals(
            FreeCoinsForRewardedAd other
        ) => 
            _value == other._value
        ;
        
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is FreeCoinsForRewardedAd && Equals((FreeCoinsForRewardedAd) obj);
        }
        
        public static bool operator == (
            FreeCoinsForRewardedAd left, 
            FreeCoinsForRewardedAd right
        ) => left.Equals(right);
        
        public static bool operator != (
            FreeCoinsForRewardedAd left, 
            FreeCoinsForRewardedAd right
        ) => !left.Equals(right);
        
        public int value => _value;
        
    }

    [System.Serializable]
    public struct LevelCfg : IEquatable<LevelCfg> {
        [SerializeField] private UnityOptionHeroDamageMultiplier _heroDamageMultiplierOpt;

        public LevelCfg(UnityOptionHeroDamageMultiplier _heroDamageMultiplierOpt) {
            this._heroDamageMultiplierOpt = _heroDamageMultiplierOpt;
        }
        
        public override string ToString() => $"LevelCfg(_heroDamageMultiplierOpt: {_heroDamageMultiplierOpt})";
        
        public override int GetHashCode() {
            unchecked {
                var hashCode = 0;
                // A null option hashes to 0, matching Equals, which treats two nulls as equal.
                hashCode = (hashCode * 397) ^ (_heroDamageMultiplierOpt == null ? 0 : _heroDamageMultiplierOpt.GetHashCode());
                return hashCode;
            }
        }
        
        public bool Equals(
            LevelCfg other
        ) => 
            Equals(_heroDamageMultiplierOpt, other._heroDamageMultiplierOpt)
        ;
        
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is LevelCfg && Equals((LevelCfg) obj);
        }
        
        public static bool operator == (
            LevelCfg left, 
            LevelCfg right
        ) => left.Equals(right);
        
        public static bool operator != (
            LevelCfg left, 
            LevelCfg right
        ) => !left.Equals(right);
        
        public UnityOptionHeroDamageMultiplier heroDamageMultiplierOpt => _heroDamageMultiplierOpt;
        
    }

    [Serializable]
    public struct CoinsSettings : IEquatable<CoinsSettings> {
        public Lottery lottery;
        public int worldCoinPrice;
        public FreeCoinsForRewardedAd coinsToGiveForWatchedRewardedAd;
        /// <summary>
        /// Screens for which a buy box is shown; the array may be null and is shared by reference
        /// between copies of the struct.
        /// </summary>
        public ScreensEnum[] screensToShowBuyBox;


        public CoinsSettings(
            Lottery lottery, 
            int worldCoinPrice, 
            FreeCoinsForRewardedAd coinsToGiveForWatchedRewardedAd, 
            ScreensEnum[] screensToShowBuyBox
        ) {
            this.lottery = lottery;
            this.worldCoinPrice = worldCoinPrice;
            this.coinsToGiveForWatchedRewardedAd = coinsToGiveForWatchedRewardedAd;
            this.screensToShowBuyBox = screensToShowBuyBox;
        }
        
        public override string ToString() => $"CoinsSettings(lottery: {lottery}, worldCoinPrice: {worldCoinPrice}, coinsToGiveForWatchedRewardedAd: {coinsToGiveForWatchedRewardedAd}, screensToShowBuyBox: [{Helpers.enumerableToString(screensToShowBuyBox)}])";
        
        public override int GetHashCode() {
            unchecked {
                var hashCode = 0;
                hashCode = (hashCode * 397) ^ lottery.GetHashCode();
                hashCode = (hashCode * 397) ^ worldCoinPrice;
                hashCode = (hashCode * 397) ^ coinsToGiveForWatchedRewardedAd.GetHashCode();
                // Uses the array's reference hash, not its contents, matching the reference
                // comparison done in Equals.
                hashCode = (hashCode * 397) ^ (screensToShowBuyBox == null ? 0 : screensToShowBuyBox.GetHashCode());
                return hashCode;
            }
        }
        
        public bool Equals(
            CoinsSettings other
        ) => 
            lottery.Equals(other.lottery) &&             worldCoinPrice.Equals(other.worldCoinPrice) &&             coinsToGiveForWatchedRewardedAd.Equals(other.coinsToGiveForWatchedRewardedAd) &&             Equals(screensToShowBuyBox, other.screensToShowBuyBox)
        ;
        
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            return obj is CoinsSettings && Equals((CoinsSettings) obj);
        }
        
        public static bool operator == (
            CoinsSettings left, 
            CoinsSettings right
        ) => left.Equals(right);
        
        public static bool operator != (
            CoinsSettings left, 
            CoinsSettings right
        ) => !left.Equals(right);
        
        [Serializable]
        public struct Lottery : IEquatable<Lottery> {
            public int boxPrice;
            public int additionalCarPrice;

            public Lottery(
                int boxPrice, 
                int additionalCarPrice
            ) {
                this.boxPrice = boxPrice;
                this.additionalCarPrice = additionalCarPrice;
            }
            
            public override string ToString() => $"Lottery(boxPrice: {boxPrice}, additionalCarPrice: {additionalCarPrice})";
            
            public override int GetHashCode() {
                unchecked {
                    var hashCode = 0;
                    hashCode = (hashCode * 397) ^ boxPrice;
                    // For boxPrice 2 and additionalCarPrice 3: (0 * 397) ^ 2 gives 2, then 2 * 397
                    // is 794, and 794 ^ 3 is 793.
                    hashCode = (hashCode * 397) ^ additionalCarPrice;
                    return hashCode;
                }
            }
            
            public bool Equals(
                Lottery other
            ) => 
                boxPrice.Equals(other.boxPrice) &&                 additionalCarPrice.Equals(other.additionalCarPrice)
            ;
            
            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is Lottery && Equals((Lottery) obj);
            }
            
            public static bool operator == (
                Lottery left, 
                Lottery right
            ) => left.Equals(right);
            
            public static bool operator != (
                Lottery left, 
                Lottery right
            ) => !left.Equals(right);
            
        }
    }

}
