/*
 * Premium-currency variant of the virtual currency module, built like the coin module. It
 * serializes premium purchase entries, and its Init passes the premium model and the name
 * "Premium" to the shared base setup. The subclass then keeps the model typed as
 * PremiumCurrencyModel and an immutable copy of the entries. An optional wrapper lets the whole
 * module be absent from serialized data.
 */
using System;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.Serialization;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Models;
using Assets.modules.module_sounds;
using System.Collections.Immutable;



namespace Assets.Code.Currency
{
    [Serializable]
    public class VirtualPremiumCurrencyModule : VirtualCurrencyModule
    {
        [UnityEngine.SerializeField]
        private VirtualPremiumCurrencyIAP[] _iaps;

        public VirtualPremiumCurrencyIAP[] iaps => _iaps;

        public new class Init : VirtualCurrencyModule.Init
        {
            public readonly PremiumCurrencyModel model;
            public readonly ImmutableArray<VirtualPremiumCurrencyIAP> iaps;

            public Init(
                VirtualPremiumCurrencyModule backing, 
                UnityEngine.Transform viewParent, 
                Transform transferBindingParent, IRxVal<bool> showPlusIcon,
                PremiumCurrencyModel premiumCurrencyModel
            )
                : base(backing, viewParent, transferBindingParent, showPlusIcon, premiumCurrencyModel, "Premium")
            {
                model = premiumCurrencyModel;
                // Copied when the Init is constructed, so this array stays fixed for the Init's
                // lifetime even if the serialized array changes.
                iaps = backing._iaps.ToImmutableArray();
            }
        }
    }

    [Serializable]
    public class VirtualPremiumCurrencyModuleOpt : UnityOption<VirtualPremiumCurrencyModule>{}
}
