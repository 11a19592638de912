/*
 * Groups car customization settings into one serializable struct, including part unlocks, a
 * default unlock percentage and a base coin price.
 */
using System;
using GenerationAttributes;
using UnityEngine;

namespace Assets.Code.Configuration
{
    [Generate]
    [Serializable]
    public partial struct CarCustomizationCfg
    {
        public PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg;
        public PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault;
        /// <summary>
        /// Read through its value getter, since the struct has no setter.
        /// </summary>
        public BaseCarPartPrice baseCoinPrice;
        public bool showCustomizationTutorial;
    }
}
