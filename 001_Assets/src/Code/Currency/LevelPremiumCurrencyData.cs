/*
 * Premium-currency level data reuses LevelCurrencyData unchanged, and a serializable optional
 * wrapper lets it be absent.
 */
using System;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.Currency
{
    [Serializable]
    public class LevelPremiumCurrencyData : LevelCurrencyData {}

    [Serializable]
    public class LevelPremiumCurrencyDataOpt : UnityOption<LevelPremiumCurrencyData> {}
}
