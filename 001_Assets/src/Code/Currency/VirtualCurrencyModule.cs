/*
 * Shared serialized setup for a virtual currency: its sprite, view prefab, transfer-binding prefab
 * and collect sound. The abstract Init turns that data into runtime pieces when a subclass
 * constructs it. These are debug-console commands that add or remove 2500 of the currency, a
 * lazily cloned view bound to the model's reactive value, a pool of plain image objects showing
 * the currency sprite, and a lazily cloned transfer binding. The binding reads the view's icon
 * transform, so forcing transferBinding also creates the view.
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
using JetBrains.Annotations;



namespace Assets.Code.Currency
{
    [Serializable]
    public class VirtualCurrencyModule
    {
        [UnityEngine.SerializeField, NotNull]
        private UnityEngine.Sprite _currencySprite;
        public UnityEngine.Sprite currencySprite => _currencySprite;

        [UnityEngine.SerializeField, NotNull]
        protected GameCurrencyView _currencyView;

        /// <summary>
        /// FormerlySerializedAs lets values saved under the old coin-specific field name still load
        /// into this field.
        /// </summary>
        [UnityEngine.SerializeField, NotNull, FormerlySerializedAs("_coinsTransferBindingPrefab")]
        protected CurrencyTransferBindingPrefab _currencyTransferBindingPrefab;

        [UnityEngine.SerializeField, NotNull]
        private SoundInfo _collectSound;

        public abstract class Init
        {
            /// <summary>
            /// Kept so that collectSound reads the module's serialized sound on every access.
            /// </summary>
            private readonly VirtualCurrencyModule backing;

            public SoundInfo collectSound => backing._collectSound;

            public readonly LazyVal<GameCurrencyView.Init> view;
            public readonly LazyVal<CurrencyTransferBinding.Init> transferBinding;
            public readonly GameObjectPool<GameObject> pool;
            public readonly Sprite currencySprite;
            

            protected Init(
                VirtualCurrencyModule backing,
                UnityEngine.Transform viewParent, 
                Transform transferBindingParent, IRxVal<bool> showPlusIcon,
                CurrencyModel currencyModel, string currencyName)
            {
                this.backing = backing;

                currencySprite = backing._currencySprite;
                // Runs each time the console is shown. The commands go under the FKRsStateModel
                // registrar and are labelled with currencyName, so coins and premium currency get
                // separate entries.
                DConsole.instance.onShow += dc => {
                    var registrar = dc.registrarFor("FKRsStateModel");
                    registrar.register($"Add {currencyName} currency", () => currencyModel.value += 2500);
                    // The model's setters clamp at zero, so removing 2500 never leaves the balance
                    // below zero.
                    registrar.register($"Remove {currencyName} currency", () => currencyModel.value -= 2500);
                };

                // Lazy, so the view prefab is cloned under viewParent only on the first use of
                // view.
                view = F.lazy(() => new GameCurrencyView.Init(
                    backing._currencyView.clone(parent: viewParent), currencyModel.rx, showPlusIcon,
                    backing._currencySprite
                ));

                // The pool builds objects on demand with this factory: a new GameObject holding an
                // Image that shows the currency sprite.
                pool =
                    GameObjectPool.a(GameObjectPool.Init<GameObject>.withReparenting(
                        $"Currency {"GameObjectPool"}",
                        () => {
                            var go = new GameObject("Monetary unit");
                            var img = go.AddComponent<UnityEngine.UI.Image>();
                            img.sprite = backing._currencySprite;

                            // Keeps the sprite's proportions instead of stretching it to the image
                            // rect.
                            img.preserveAspect = true;

                            return go;
                        }
                    ));

                transferBinding = F.lazy(() => {
                    var binding = backing._currencyTransferBindingPrefab.prefab.clone(parent: transferBindingParent);
                    // Cloned inactive, so the binding stays hidden until other code activates it.
                    binding.gameObject.SetActive(false);

                    // view.strict creates the view if it doesn't exist yet, so the binding always
                    // receives the icon transform it targets.
                    return new CurrencyTransferBinding.Init(binding, pool,
                        view.strict.iconTransform, backing._collectSound,
                        backing._currencySprite
                    );
                });
            }
        }
    }
}
