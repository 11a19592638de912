/*
 * Coin variant of the virtual currency module, which adds serialized coin purchase entries. Its
 * Init passes the coin model and the name "Coins" to the shared base setup, where the name labels
 * the debug-console commands. The subclass then keeps the model typed as GameCoinsModel and an
 * immutable copy of the purchase entries.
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
    public class VirtualCoinsModule : VirtualCurrencyModule
    {
        [UnityEngine.SerializeField]
        private VirtualCoinsIAP[] _iaps;

        public VirtualCoinsIAP[] iaps => _iaps;

        /// <summary>
        /// Hides the base Init, so VirtualCoinsModule.Init names the coin-specific setup.
        /// </summary>
        public new class Init : VirtualCurrencyModule.Init
        {
            public readonly GameCoinsModel model;
            public readonly ImmutableArray<VirtualCoinsIAP> iaps;

            public Init(
                VirtualCoinsModule backing, 
                UnityEngine.Transform viewParent, 
                Transform transferBindingParent, IRxVal<bool> showPlusIcon,
                GameCoinsModel coinsModel
            )
                : base(backing, viewParent, transferBindingParent, showPlusIcon, coinsModel, "Coins")
            {
                model = coinsModel;
                // ToImmutableArray copies the entries, so later edits to the serialized array are
                // not seen through this Init.
                iaps = backing._iaps.ToImmutableArray();
            }
        }
    }
}
