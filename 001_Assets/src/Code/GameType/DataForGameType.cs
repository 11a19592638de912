/*
 * Defines per-game-type data variants built on DataForGameType. The advanced variant adds a
 * consumable refill-fuel purchase with optional sweet pricing and appends it to the inherited
 * purchase list. The pony variant supplies mini-game data and two screen prefabs. Both variants
 * turn off customization, the free-coins popup, the level-up module and weapon upgrades, and build
 * their first-time-experience value with false. DataForGameTypeReference is a ScriptableObject
 * that holds one such data object so it can be referenced as an asset.
 */
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Experience;
using Assets.Code.MiniGames;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.Purchases.sweet_pricing;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using FreeCoinsPopupPrefab = Assets.Code.Screens.LevelFinish.FreeCoinsPopupPrefab;
using Assets.Code.Screens;
using Code.Screens.Forwarded;

namespace Assets.Code.GameType {
    public class DataForGameTypeAdvanced : DataForGameType {
        /// <summary>
        /// FormerlySerializedAs makes values saved under the old field name "refillFuel" still load
        /// into this field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("refillFuel")]
        ConsumableIAP _refillFuel;
        [SerializeField] SweetPricingGroupOption _refillFuelSweetPricing;

        public ConsumableIAP refillFuel => _refillFuel;
        /// <summary>
        /// The serialized option wrapper is handed out through its conversion to
        /// Option&lt;SweetPricingGroup&gt;.
        /// </summary>
        public Option<SweetPricingGroup> refillFuelSweetPricing => _refillFuelSweetPricing;

        public override Option<MiniGamesData> miniGamesData => Option<MiniGamesData>.None;
        public override Option<CustomizationData> customizationData => F.none<CustomizationData>();

        public override IEnumerable<UnvalidatedIAP> allIAPs(IAP.Store store) {
            // The key is built with nameof, giving "DataForGameTypeAdvanced.refillFuel"; renaming
            // the class or property changes this key.
            var refillFuelIap = new UnvalidatedIAP(
                $"{nameof(DataForGameTypeAdvanced)}.{nameof(refillFuel)}",
                refillFuel
            );

            // The refill-fuel purchase comes after whatever the base class lists for the given
            // store.
            return base.allIAPs(store).Concat(refillFuelIap);
        }

        public override UseFirstTimeExperience useFirstTimeExperience => new UseFirstTimeExperience(false);
        public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup => F.none_;
        public override Option<LevelUpModule> maybeLevelUpModule => F.none_;
        public override Option<WeaponUpgradeData> maybeWeaponUpgrade => F.none_;
    }

    public class DataForGameTypePony : DataForGameType {
        [SerializeField, NotNull] UnityOptionMiniGames _miniGamesData;
        public PonyCustomizeScreen ponyScreenPrefab;
        public CarSelectScreenPony carSelectScreenPrefab;

        public override Option<MiniGamesData> miniGamesData => _miniGamesData;
        public override Option<CustomizationData> customizationData => F.none<CustomizationData>();

        public override UseFirstTimeExperience useFirstTimeExperience => new UseFirstTimeExperience(false);
        public override Option<FreeCoinsPopupPrefab> maybeFreeCoinsPopup => F.none_;
        public override Option<LevelUpModule> maybeLevelUpModule => F.none_;
        public override Option<WeaponUpgradeData> maybeWeaponUpgrade => F.none_;
    }

    public class DataForGameTypeReference : ScriptableObject {
        [NotNull] public DataForGameType data;
    }
}
