/*
 * Builds a weapon-upgrade screen with two layers: Init is created once and owns one button per
 * weapon, a reactive selected-weapon reference and the subjects that fan out its changes, while
 * Refresh is built for a visit with a car and a play callback. Clicking a button sets
 * selectedWeapon, and switching to that model's level changes pushes either refreshWeapon (new
 * selection) or weaponUpgraded (level rose). Refresh subscribes to both so it can swap the weapon
 * preview on the car or run the upgrade animation. Refresh also shows the one-time tutorial and
 * drives the upgrade popup, which deducts gems and upgrades the model on confirmation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Cars.Customizable;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.SolvoNor;
using Assets.modules.screen_controller;
using Assets.modules.code_events.Events;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeScreen : ScreenBehaviour {
    [SerializeField, NotNull] WeaponButtonWithText weaponButtonPrefab;
    [SerializeField, NotNull] UIClickForwarder _playButton;
    [SerializeField, NotNull] UIClickForwarder _popupYes;
    [SerializeField, NotNull] UIClickForwarder _popupNo;
    [SerializeField, NotNull] Transform _buttonParent;
    [SerializeField, NotNull] GameObject _popupParent;
    [SerializeField, NotNull] Text _title;
    [SerializeField, NotNull] Text _popupPrice;
    [SerializeField, NotNull] Text _popupDescription;
    [SerializeField, NotNull] CarSpritesDisplay carPreview;
    [SerializeField, NotNull] WeaponTutorial tutorial;
    [SerializeField, NotNull] WeaponPreviewBinding upgradeWeaponPreview;
    [SerializeField, NotNull] WeaponUpgradeAnimationBinding _upgradeAnimation;
    [SerializeField, NotNull] GemForRewardedAdOfferBinding _gemForRewardedAdOffer;

    /// <summary>
    /// Pairs a weapon model with whether its preview should fire its UI events on creation;
    /// equality and hashing use both fields.
    /// </summary>
    struct WeaponToShow : IEquatable<WeaponToShow> {
      [NotNull] public readonly WeaponModel model;
      // If other buttons should be updated on this state-change.
      public readonly bool invokeUiEvents;

      public WeaponToShow(WeaponModel model, bool invokeUiEvents) {
        this.model = model;
        this.invokeUiEvents = invokeUiEvents;
      }

      public override string ToString() =>
        $"WeaponToShow(model: {model}, invokeUiEvents: {invokeUiEvents})";

      /// <summary>
      /// Combines both fields with the multiplier 397: hash = (0*397)^modelHash, then hash*397 ^
      /// boolHash; unchecked lets the multiplication wrap instead of throwing.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hash = 0;
          hash = hash * 397 ^ (model == null ? 0 : model.GetHashCode());
          hash = hash * 397 ^ invokeUiEvents.GetHashCode();
          return hash;
        }
      }

      /// <summary>
      /// Calls Equals on model directly, so it relies on model being non-null as its attribute
      /// declares.
      /// </summary>
      public bool Equals(WeaponToShow other) =>
        model.Equals(other.model) && invokeUiEvents == other.invokeUiEvents;

      public override bool Equals(object obj) =>
        obj is WeaponToShow other && Equals(other);

      public static bool operator ==(WeaponToShow left, WeaponToShow right) => left.Equals(right);
      public static bool operator !=(WeaponToShow left, WeaponToShow right) => !left.Equals(right);
    }

    /// <summary>
    /// Holds state that outlives a single visit; its subscriptions are registered on a tracker made
    /// from the screen's game object.
    /// </summary>
    public class Init : DefaultScreen {
      [NotNull] readonly WeaponUpgradeScreen backing;
      [NotNull] readonly NonEmpty<ImmutableArray<WeaponModel>> weapons;
      /// <summary>
      /// Pushed with the selected model when its upgrade level changes; Refresh answers it with the
      /// upgrade animation.
      /// </summary>
      [NotNull] readonly Subject<WeaponModel> weaponUpgraded = new Subject<WeaponModel>();
      [NotNull] readonly CarMaterialFactory carMaterialFactory;
      [NotNull] readonly com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream;
      [NotNull] readonly IRxRef<WeaponToShow> selectedWeapon;
      [NotNull] readonly VirtualPremiumCurrencyModule.Init gemsModule;
      [NotNull] PremiumCurrencyModel gemsModel => gemsModule.model;
      /// <summary>
      /// Pushed when the selection changes without a level change; Refresh answers it by replacing
      /// the preview instantly.
      /// </summary>
      [NotNull] readonly Subject<WeaponToShow> refreshWeapon = new Subject<WeaponToShow>();
      /// <summary>
      /// Filled in the same order as weapons; Refresh reads indexes 0 and 1 for the tutorial's two
      /// upgrade buttons.
      /// </summary>
      [NotNull] readonly List<WeaponButtonWithText.Init> weaponButtons;
      [NotNull] readonly Subject<WeaponModel> upgradeClick = new Subject<WeaponModel>();
      [NotNull] readonly WeaponPreviewBinding.Init upgradeWeaponPreview;
      /// <summary>
      /// Persisted per player with default false; Refresh sets it when the tutorial is shown, and
      /// it also gates the gem offer below.
      /// </summary>
      [NotNull] readonly PrefVal<bool> tutorialWatched = PrefVal.player.boolean(
        "Weapon-upgrade-tutorial-watched", false
      );
      /// <summary>
      /// Starts at 0 and is incremented in onEnter, so the first entry yields 1.
      /// </summary>
      [NotNull] readonly IRxRef<uint> timesPlayerEnteredThisScreen = RxRef.a(0u);
      /// <summary>
      /// Pushed by handleBack while the upgrade popup is open; Refresh treats it like the No
      /// button.
      /// </summary>
      [NotNull] readonly Subject<Unit> backPressed = new Subject<Unit>();
      [NotNull] readonly GemForRewardedAdOfferBinding.Init offer;

      public Init(
        [NotNull] WeaponUpgradeScreen backing,
        [NotNull] NonEmpty<ImmutableArray<WeaponModel>> weapons,
        [NotNull] SolvoNorLevelUpModule.Init levelUpModule,
        [NotNull] VirtualPremiumCurrencyModule.Init premiumCurrencyModule,
        [NotNull] LazyVal<DialogFactory> dialogFactory,
        [NotNull] CarMaterialFactory carMaterialFactory,
        [NotNull] com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream,
        [NotNull] RewardedAds ads
      ) : base(ScreensEnum.WeaponsUpgrade, null) {
        this.backing = backing;
        this.weapons = weapons;
        this.gemsModule = premiumCurrencyModule;
        this.carMaterialFactory = carMaterialFactory;
        this.eventStream = eventStream;

        weaponButtons = new List<WeaponButtonWithText.Init>();

        var dt = backing.gameObject.asDisposableTracker();
        offer = new GemForRewardedAdOfferBinding.Init(
          backing._gemForRewardedAdOffer, ads, baseScreenName, premiumCurrencyModule, dialogFactory
        );
        // Example: entries 1 and 2 return early, entry 3 tries the offer if the tutorial was
        // watched, entries 4 and 5 return, entry 6 tries again.
        timesPlayerEnteredThisScreen.subscribe(dt, times => {
          // Offers gems on every third entry (3, 6, 9…), and only once the tutorial has been
          // shown. The initial 0, before any entry, does not count.
          if (times == 0 || times % 3 != 0) return;
          if (tutorialWatched.value) offer.tryShow();
        });

        // The first weapon starts selected, with UI events enabled for its preview.
        selectedWeapon = RxRef.a(new WeaponToShow(weapons.head(), true));
        // flatMap switches to the newly selected model's level changes, so only the current
        // selection can report an upgrade. A tuple with no previous level counts as a refresh;
        // with a previous level, e.g. 2 then 3, the difference 1 marks a level-up.
        selectedWeapon
          .flatMap(w => w.model.upgradeLevel.changesOpt().map(tplLvl => F.t(w, tplLvl)))
          .subscribe(dt, tpl => {
            var (w, levelTpl) = tpl;
            bool leveledUp = levelTpl._1.exists(oldLvl => levelTpl._2 - oldLvl != 0);
            if (leveledUp) weaponUpgraded.push(w.model);
            else refreshWeapon.push(w);
          });

        // Used only by the confirmation popup to show the car fitted with the weapon being
        // upgraded.
        upgradeWeaponPreview = new WeaponPreviewBinding.Init(backing.upgradeWeaponPreview, carMaterialFactory)
          .tap(a => dt.track(a));

        foreach (var model in weapons.a) {
          var btn = new WeaponButtonWithText.Init(
            backing.weaponButtonPrefab.clone(parent: backing._buttonParent), model
          );
          // Looks up the level reward that unlocks this weapon, if any; it is used for the locked
          // label and the locked-click dialog.
          var weaponReward = levelUpModule.weaponRewards.find(wr => model.data == wr.weapon);
          // The locked label is written once here, from the lock state at construction time.
          if (model.isLocked.value) {
            if (weaponReward.valueOut(out var reward)) {
              btn.lockedText.text = reward.unlockAtPlayerLevel.levelNumber.ToString();
            }
          }
          // Recomputes the button state whenever lock or selection changes; Locked takes
          // precedence over Selected.
          model.isLocked.zip(selectedWeapon, F.t)
               .subscribe(dt, tpl => {
                 var (isLocked, w) = tpl; 
                 btn.setState(
                   isLocked ? WeaponButton.Init.State.Locked
                            : w.model == model ? WeaponButton.Init.State.Selected
                            : WeaponButton.Init.State.Unlocked
                 );
               });
          // Example: price 50 with 60 gems on an unlocked weapon turns the outline on; 40 gems or
          // a locked weapon turns it off.
          model.isLocked.zip(gemsModel.rx, F.t).subscribe(dt, tpl => {
            var (locked, gems) = tpl;
            btn.activateOutlineAnimation(!locked && gems >= model.getCurrentGemPrice());
          });
          btn.init.onClick.subscribe(dt, _ => {
            // Only a locked weapon that has a reward entry shows the dialog; every other click
            // selects the weapon.
            if (model.isLocked.value && weaponReward.valueOut(out var reward)) {
              dialogFactory.strict.createShortInfo(
                $"Reach level {reward.unlockAtPlayerLevel.levelNumber} to unlock {model.data.label}!", "Close", 
                ModalDialog.ButtonType.NEGATIVE
              );
            }
            else {
              selectedWeapon.value = new WeaponToShow(model, true);
            }
          });
          // Forwarded for every button; Refresh filters out locked models before acting.
          btn.onUpgradeClick.subscribe(dt, _ => upgradeClick.push(model));
          
          weaponButtons.Add(btn);
          dt.track(btn);
        }
      }

      public override void onEnter() {
        base.onEnter();
        // Each increment runs the every-third-entry offer check set up in the constructor.
        timesPlayerEnteredThisScreen.value++;
      }

      /// <summary>
      /// The offer is closed first, then the popup; returning false lets the default back handling
      /// run.
      /// </summary>
      public override bool handleBack() {
        if (offer.isActive.value) {
          offer.hide();
          return true;
        }
        if (backing._popupParent.activeSelf) {
          backPressed.push(F.unit);
          return true;
        }
        return false;
      }

      public override GameObject gameObject => backing.gameObject;

      /// <summary>
      /// Per-visit view logic; its own tracker dt holds every subscription and tween made here and
      /// is released in Dispose.
      /// </summary>
      public class Refresh : ForwardedScreen<Init>, GameUsableScreen, IScreenWithCoinsView {
        /// <summary>
        /// Latest weapon preview instance placed on the car, kept so Dispose can destroy it.
        /// </summary>
        Option<WeaponUpgradeBinding> weaponInstanceOpt;
        [NotNull] readonly IDisposableTracker dt = new DisposableTracker();
        /// <summary>
        /// True while the upgrade animation runs, making handleBack swallow back presses.
        /// </summary>
        [NotNull] readonly Ref<bool> backIsDisabled = Ref.a(false);
        
        public Refresh(Init backing, CarsSkinModel car, Action onPlayClicked) : base(backing) {
          var binding = backing.backing;
          var firstWeapon = backing.weapons.head();
          // Option for the weapon at index 1; it is empty when only one weapon exists.
          var secondWeapon = backing.weapons.a.get(1);
          var playerGems = backing.gemsModel.savedRx.value;
          binding.tutorial.gameObject.SetActive(false);
          binding._upgradeAnimation.gameObject.SetActive(false);
          // Example: with 100 gems and prices 40 and 60, each price fits on its own, so the
          // tutorial shows. The flag is set immediately, so it never shows twice.
          if (!backing.tutorialWatched.value && secondWeapon.valueOut(out var secondWeaponModel)
              && firstWeapon.getCurrentLevelUpgrade.gemPrice <= playerGems
              && secondWeaponModel.getCurrentLevelUpgrade.gemPrice <= playerGems
              && backing.weaponButtons.Count > 1) {
            binding.tutorial.gameObject.SetActive(true);
            backing.tutorialWatched.value = true;
            // The tutorial is constructed one frame later and tracked in dt so it ends with this
            // Refresh.
            ASync.NextFrame(() => new WeaponTutorial.Init(
              binding.tutorial, backing.weaponButtons[0].backing.upgradeBtn, backing.weaponButtons[1].backing.upgradeBtn,
              backing.gemsModule.view.strict.clickzonePos
            ).tap(a => dt.track(a)));
          }
          binding._playButton.onClick.subscribe(dt, __ => onPlayClicked());

          var carPreview = binding.carPreview;
          carPreview.showCarSprite.value = true;
          carPreview.setCarWithCurrentParts(car, backing.carMaterialFactory, 45f);
          // For each car sprite set, an initial preview of the selected weapon is placed at that
          // weapon's mount, or at the car root when the car has no mount for it.
          carPreview.carSprites
                    .collect(a => a).map(c => {
                      var weaponParent = c.getWeaponPosition(backing.selectedWeapon.value.model.data)
                                          .getOrElse(c.transform);
                      IRxRef<WeaponUpgradeBinding> weaponPreview = RxRef.a(getWeaponPreview(
                        backing.selectedWeapon.value, binding._title, weaponParent
                      ));
                      return F.t(c, weaponPreview);
                    }).subscribe(dt, tpl => {
                      var (c, weaponPreview) = tpl;
                      // Subscriptions below end when this car object goes, or earlier when Refresh
                      // disposes dt.
                      var carDt = c.gameObject.asDisposableTracker();
                      dt.track(carDt);

                      // Refresh single preview
                      backing.refreshWeapon.subscribe(carDt, w => {
                        var previewParent = c.getWeaponPosition(w.model.data).getOrElse(c.transform);
                        // Assigning the new preview lets the changesOpt subscription below destroy
                        // the previous one.
                        weaponPreview.value = getWeaponPreview(w, binding._title, previewParent);
                      });
                      
                      // Upgrade animation
                      backing.weaponUpgraded.subscribe(carDt, model => {
                        var currentWeapon = weaponPreview;
                        var animationBinding = binding._upgradeAnimation;
                        var weaponParent = c.getWeaponPosition(model.data).getOrElse(c.transform);
                        // Runs tint in, shrinks the old preview, swaps to the new one, grows it,
                        // fires its UI events, tints out, then restores parent, alpha and back
                        // handling.
                        Future<Unit> performWeaponUpgradeAnimation() {
                          var carSprites = c;
                          var before = animationBinding.beforeUpgrade;
                          var after = animationBinding.afterUpgrade;
                          var initialParent = carSprites.transform.parent;
                          var tint = animationBinding.tint;
                          var initialTintAlpha = tint.color.a;

                          // Both effect objects sit at the upgraded weapon's mount point.
                          before.transform.position = after.transform.position = weaponParent.position;
                          // The car is moved under the animation's holder for the duration and put
                          // back under initialParent in the last step.
                          carSprites.transform.SetParent(animationBinding.carHolder.transform);
                          after.gameObject.SetActive(false);
                          binding._upgradeAnimation.gameObject.SetActive(true);
                          // Tint fades from alpha 0 to the binding's original alpha and back, each
                          // over 0.15 seconds.
                          var tintInAnim = Tweener.tweenColorAlpha(tint, 0, initialTintAlpha, Eases.quadIn, .15f).managed();
                          var tintOutAnim = Tweener.tweenColorAlpha(tint, initialTintAlpha, 0, Eases.quadIn, .15f).managed();

                          // scaleIn shrinks every scaler from one to zero in parallel; scaleOut
                          // grows them from zero back to one.
                          TweenManager scaleIn(WeaponUpgradeBinding weapon)
                            => TweenTimeline.parallel(weapon.scalers.map(a => Tweener.tweenScale(
                              a, Vector3.one, Vector3.zero, Eases.quadIn, animationBinding.scaleInAnimDuration
                            ).upcast<Tweener<Vector3, Transform>, TweenTimelineElement>())).build().managed();
                          TweenManager scaleOut(WeaponUpgradeBinding weapon)
                            => TweenTimeline.parallel(weapon.scalers.map(a => Tweener.tweenScale(
                              a, Vector3.zero, Vector3.one, Eases.quadIn, animationBinding.scaleOutAnimDuration
                            ).upcast<Tweener<Vector3, Transform>, TweenTimelineElement>())).build().managed();
                          before.gameObject.SetActive(true);
                          dt.track(tintInAnim.play());
                          // Back stays disabled until the final step resets it.
                          backIsDisabled.value = true;
                          return tintInAnim.onEnd.toFuture()
                            .flatMap(_ => {
                              var scaleInAnim = scaleIn(currentWeapon.value);
                              dt.track(scaleInAnim.play());
                              return scaleInAnim.onEnd.toFuture();
                            })
                            .flatMap(_ => {
                              // The preview is swapped while the old one is scaled to zero.
                              // Assigning weaponPreview lets the changesOpt subscription below dispose the
                              // previous instance.
                              currentWeapon.value = getWeaponPreview(backing.selectedWeapon.value, binding._title, weaponParent);
                              before.gameObject.SetActive(false);
                              after.gameObject.SetActive(true);
                              var scaleOutAnim = scaleOut(currentWeapon.value);
                              dt.track(scaleOutAnim.play());
                              return scaleOutAnim.onEnd.toFuture();
                            })
                            .flatMap(_ => {
                              // Fires the UI events that getWeaponPreview skipped for this
                              // preview.
                              currentWeapon.value.onActivateUI.invoke();
                              dt.track(tintOutAnim.play());
                              return tintOutAnim.onEnd.toFuture();
                            })
                            .flatMap(_ => {
                              carSprites.transform.SetParent(initialParent);
                              backIsDisabled.value = false;
                              // Restores the alpha that the tint-out tween left at zero.
                              tint.color = tint.color.withAlpha(initialTintAlpha);
                              binding._upgradeAnimation.gameObject.SetActive(false);
                              return Future<Unit>.successful(F.unit);
                            });
                        }
                        // The returned future is not kept; the tweens are tracked in dt instead.
                        performWeaponUpgradeAnimation();
                      });

                      var weaponInstances = weaponPreview.changesOpt();
                      weaponInstances.subscribe(carDt, t => {
                        var (opt, weapon) = t;
                        // The truthiness check skips an instance Unity has already destroyed
                        // before disposing it.
                        if (opt.valueOut(out var oldWeapon) && oldWeapon) oldWeapon.Dispose();
                        // Records the newest instance for Dispose.
                        weaponInstanceOpt = weapon.some();
                      });
                    });

          // Example: price 50 with 40 saved gems pushes the need-more-currency event instead of
          // opening the popup.
          backing.upgradeClick
                 .filter(model => !model.isLocked.value)
                 .subscribe(dt, model => {
                   var price = model.getCurrentGemPrice();
                   if (backing.gemsModel.savedRx.value >= price) {
                     binding._popupPrice.text = price.ToString();
                     binding._popupDescription.text = model.getNextLevelDescription;
                     backing.upgradeWeaponPreview.show(car, model, 30f);
                     binding._popupParent.SetActive(true);
                     
                     // Yes maps to true, No and back to false; only the first of these events is
                     // handled per opened popup.
                     binding._popupYes.onClick.map(_ => true).join(
                       binding._popupNo.onClick.map(_ => false)).join(
                       backing.backPressed.map(_ => false)
                     ).subscribeForOneEvent(dt, confirmed => {
                       binding._popupParent.SetActive(false);
                       if (confirmed) {
                         // Selecting before upgrading makes the flatMap above follow this model,
                         // so its level change arrives as weaponUpgraded and starts the animation.
                         backing.selectedWeapon.value = new WeaponToShow(model, false);
                         model.upgrade();
                         // The price is converted with toIntClamped before subtraction from the
                         // gem balance.
                         backing.gemsModel.value -= price.toIntClamped();
                       }
                     });
                   }
                   else {
                     backing.eventStream.push(ScreenEventNeedMorePremiumCurrency.instance);
                   }
                 });
        }

        /// <summary>
        /// Clones the prefab of the model's current upgrade level under the given parent, puts its
        /// whole hierarchy on the UI layer and sets the title to the weapon label. It fires the
        /// prefab's UI events only when the flag allows.
        /// </summary>
        static WeaponUpgradeBinding getWeaponPreview(
          WeaponToShow weapon, Text title, Transform weaponParent
        ) {
          var newWeapon = weapon.model.getCurrentLevelUpgrade.prefab.clone(parent: weaponParent);
          newWeapon.gameObject.doRecursively(a => a.setLayerRecursively((int) Layers.UI));
          title.text = weapon.model.data.label;
          if (weapon.invokeUiEvents) newWeapon.onActivateUI.invoke();
          return newWeapon;
        }

        /// <summary>
        /// Releases all per-visit subscriptions and tweens, then destroys the last preview instance
        /// if it still exists.
        /// </summary>
        public void Dispose() {
          dt.Dispose();
          foreach (var instance in weaponInstanceOpt) {
            if (instance) instance.Dispose();
          }
        }

        /// <summary>
        /// During the upgrade animation the press is consumed without reaching the base handler.
        /// </summary>
        public override bool handleBack()
          => backIsDisabled.value || base.handleBack();

        /// <summary>
        /// All three currency and experience views stay enabled on this screen.
        /// </summary>
        public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);
        public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
        public IRxVal<bool> expViewEnabled => RxVal.cached(true);
        public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(true);
      }
    }
  }
}
