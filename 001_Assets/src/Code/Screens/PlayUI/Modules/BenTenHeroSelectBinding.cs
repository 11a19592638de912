/*
 * Runs a hero selection panel. Five buttons set a shared selected hero, and each button is
 * unlocked only when enough worlds are unlocked; a click on select emits the current hero through
 * heroChosen. While the panel is active, the selected hero's prefab is cloned under heroParent and
 * its name is shown. Every change of hero or active flag destroys the previous clone and briefly
 * speeds up two rotating line graphics. Init owns all subscriptions and tweens, and disposing it
 * tears them down and destroys the hero still shown.
 */
using System;
using System.Collections.Immutable;
using Code.Screens.PlayUI.BenTen;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Code.Screens.PlayUI.Modules
{
    using com.beltelor.LORVARELLib.Reactive;
    using Assets.Code.BenTen;
    using unity_setting_handles;

    public class BenTenHeroSelectBinding : MonoBehaviour
    {
        [SerializeField, NotNull] BenTenHeroSelectButton heroFA;
        [SerializeField, NotNull] BenTenHeroSelectButton heroHB;
        [SerializeField, NotNull] BenTenHeroSelectButton heroCB;
        [SerializeField, NotNull] BenTenHeroSelectButton heroDH;
        [SerializeField, NotNull] BenTenHeroSelectButton heroXLR;
        [SerializeField, NotNull] UIClickForwarder select;

        [SerializeField, NotNull] Transform heroParent;
        [SerializeField, NotNull] Transform rotatingLines1;
        [SerializeField, NotNull] Transform rotatingLines2;
        [SerializeField, NotNull] Text heroNameText;
        /// <summary>
        /// Passed as the ease of the one-second boost tween in boostLineRotation, so its shape
        /// decides how the line timescale moves between 1 and 10.
        /// </summary>
        [SerializeField, NotNull] AnimationCurve lineAnimBoostCurve;

        /// <summary>
        /// isActive starts false, so no hero is cloned until setActive(true) is called.
        /// </summary>
        public class Init : IDisposable
        {
            private readonly BenTenHeroSelectBinding backing;
            private readonly DisposableTracker dt = new DisposableTracker();
            private readonly TweenManager lineAnim1;
            private readonly TweenManager lineAnim2;
            readonly IRxRef<bool> isActive = RxRef.a(false);
            public readonly IObservable<BenTenHeroPrefab> heroChosen;

            public Init(BenTenHeroSelectBinding backing, int worldsUnlocked)
            {
                this.backing = backing;
                // Selection starts on heroFA, whose button unlocks at one unlocked world.
                var selectedHero = RxRef.a(backing.heroFA.heroPrefab);
                // Both lines loop forever and are disposed through dt: the first makes one turn on
                // z every 9 seconds, and the second turns the other way every 15 seconds.
                lineAnim1 = Tweener.tweenLocalRotation(backing.rotatingLines1, Vector3.zero, Vector3.forward * -360, Eases.linear, 9)
                    .managed(TweenManager.Loop.forever());
                lineAnim2 = Tweener.tweenLocalRotation(backing.rotatingLines2, Vector3.zero, Vector3.forward * 360, Eases.linear, 15)
                    .managed(TweenManager.Loop.forever());
                dt.track(lineAnim1);
                dt.track(lineAnim2);
                // Each select click emits whatever hero is selected at that moment.
                heroChosen = backing.select.onClick.map(_ => selectedHero.value);

                // A button unlocks when minWorldToUnlock <= worldsUnlocked. For example, with
                // worldsUnlocked 3, FA, HB and CB show Inactive or Active, while DH and XLR show
                // Locked unless selected.
                void setupButton(BenTenHeroSelectButton button, int minWorldToUnlock)
                {
                    var unlocked = minWorldToUnlock <= worldsUnlocked;
                    selectedHero.subscribe(dt, h => button.setState(
                        h == button.heroPrefab ? BenTenHeroSelectButton.State.Active :
                        unlocked ? BenTenHeroSelectButton.State.Inactive : BenTenHeroSelectButton.State.Locked
                    ));
                    // Locked buttons get no click handler, so they can never change the selection.
                    if (unlocked) button.onClick.subscribe(dt, _ => selectedHero.value = button.heroPrefab);
                }
                
                setupButton(backing.heroFA, 1);
                setupButton(backing.heroHB, 2);
                setupButton(backing.heroCB, 3);
                setupButton(backing.heroDH, 4);
                setupButton(backing.heroXLR, 5);

                // Recomputed on each change of hero or active flag. A clone is made only while
                // active; otherwise the value is none, so deactivating leaves nothing shown.
                var heroVisual = selectedHero.zip(isActive, F.t).map(tpl => {
                    var (prefab, enabled) = tpl;
                    if (enabled) {
                        backing.heroNameText.text = heroText(prefab.prefab.heroType);
                        var hero = prefab.prefab.clone(backing.heroParent);
                        hero.gameObject.setLayerRecursively((int) Layers.UI);
                        return hero.some();
                    }

                    return F.none_;
                });
                // _1 holds the previous value, so the old clone is destroyed here and at most one
                // hero stays under heroParent.
                heroVisual.changes().subscribe(dt, tpl => {
                    boostLineRotation();
                    foreach (var old in tpl._1) Destroy(old.gameObject);
                });
                
                // changes() only cleans up on a later change, so the clone still shown at dispose
                // time is destroyed here.
                dt.track(new Subscription(() => {
                    foreach (var old in heroVisual.value) Destroy(old.gameObject);
                }));
            }

            /// <summary>
            /// Any HeroType without a label here throws ArgumentOutOfRangeException.
            /// </summary>
            private string heroText(BenTenPlayUI.HeroType type)
            {
                switch (type)
                {
                    case BenTenPlayUI.HeroType.FourArms:
                        return "FOUR ARMS";
                    case BenTenPlayUI.HeroType.HeatBlast:
                        return "HEAT BLAST";                    
                    case BenTenPlayUI.HeroType.CannonBolt:
                        return "CANNON BOLT";                    
                    case BenTenPlayUI.HeroType.DiamondHead:
                        return "DIAMOND HEAD";                    
                    case BenTenPlayUI.HeroType.XLR8:
                        return "XLR8";
                    default:
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }
            }

            /// <summary>
            /// Tweens both line timescales between 1 and 10 over one second along
            /// lineAnimBoostCurve. Each boost tween is tracked in dt and stopped on dispose.
            /// </summary>
            private void boostLineRotation() =>
                dt.track(Tweener
                    .tweenFloat(1, 10, backing.lineAnimBoostCurve.Evaluate, 1, v => {
                        lineAnim1.timescale = v;
                        lineAnim2.timescale = v;
                    })
                    .managed()
                    .play(true)
                );

            /// <summary>
            /// isActive is pushed last. A true value makes heroVisual clone the selected hero; a
            /// false value makes it destroy the current clone.
            /// </summary>
            public void setActive(bool enabled) {
                if (enabled) lineAnim1.play(true); else lineAnim1.stop();
                if (enabled) lineAnim2.play(true); else lineAnim2.stop();
                backing.gameObject.SetActive(enabled);
                isActive.value = enabled;
            }
            public void Dispose() => dt.Dispose();
        }
        /// <summary>
        /// The buttons come in the same order as their unlock worlds 1 to 5.
        /// </summary>
        public ImmutableArray<BenTenHeroSelectButton> allHeroButtons => 
            ImmutableArray.Create(heroFA, heroHB, heroCB, heroDH, heroXLR);
    }
}
