/*
 * Holds the gem and weapon rewards tied to player levels and grants them at runtime. The nested
 * Init first unlocks weapons: those with no reward entry at once, and those whose unlock level the
 * current player level has reached. It then listens to player level changes and turns the new
 * level into matching rewards through getRewardForLevel. Gems are added to the premium currency
 * model with a flying-gem animation, and weapons are unlocked with a popup for the selected car. A
 * debug console command that unlocks every reward weapon is attached on each console show and
 * detached when dt is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.SolvoNor;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Data.DurationExts;
using static com.beltelor.LORVARELLib.Functional.EitherBuilderExts;
using static com.beltelor.LORVARELLib.Extensions.UIntExts;

namespace Assets.Code.Experience {
  public class SolvoNorLevelUpModule : LevelUpModule, OnObjectValidate {
    [SerializeField, NotNull] GemReward[] _gemRewards;
    [SerializeField, NotNull] WeaponReward[] _weaponRewards;

    [Serializable]
    public struct Level : OnObjectValidate {
      [SerializeField] uint _level;
      
      public uint levelNumber => _level;
      /// <summary>
      /// Zero-based form of the one-based level, so level 1 gives 0; this is the value compared
      /// with the player level model. A _level of 0 is reported by onObjectValidate.
      /// </summary>
      public uint levelId => _level - 1;

      public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent) {
        if (_level < 1) yield return new ErrorMsg($"{nameof(_level)} must be higher than 0.");
      }
    }

    [Serializable]
    public abstract class Reward {
      [SerializeField] Level _unlockAtPlayerLevel;
      public override string ToString() => $"Reward will unlock at level {_unlockAtPlayerLevel.levelNumber}";
      public Level unlockAtPlayerLevel => _unlockAtPlayerLevel;
    }
    
    [Serializable]
    public class GemReward : Reward {
      [SerializeField] uint _count;

      public uint count => _count;
    }
    
    [Serializable]
    public class WeaponReward : Reward {
      [SerializeField, NotNull] Weapon _weapon;
      public Weapon weapon => _weapon;
    }

    public WeaponReward[] weaponRewards => _weaponRewards;

    public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent) {
      // Unlock levels from both arrays are checked together. Two rewards on the same level are not
      // flagged, and getRewardForLevel grants one of each kind.
      var levelNumbers = _gemRewards.Select(_ => _.unlockAtPlayerLevel.levelNumber)
                       .Concat(_weaponRewards.Select(_ => _.unlockAtPlayerLevel.levelNumber)).ToArray();
      if (levelNumbers.Any(lvl => lvl < 1)) {
        yield return new ErrorMsg("Reward unlock levels should start at 1");
      }
    }

    public class Init : LevelUpModule.Init {
      readonly SolvoNorLevelUpModule backing;
      readonly Transform bindingParent;
      PremiumCurrencyModel gemsModel => gemsModule.model;
      readonly VirtualPremiumCurrencyModule.Init gemsModule;

      public WeaponReward[] weaponRewards => backing._weaponRewards;
      public readonly WeaponRewardBinding.Init weaponRewardBindingInit;
      
      public Init(
        SolvoNorLevelUpModule backing,
        WeaponUpgradeData.Init upgradeData,
        Transform bindingParent, 
        VirtualPremiumCurrencyModule.Init gemsModule, 
        CarMaterialFactory carMaterialFactory,
        IRxVal<Option<CarsSkinModel>> selectedCar
      ) : base(backing, bindingParent) {
        this.backing = backing;
        this.bindingParent = bindingParent;

        this.gemsModule = gemsModule;
        var gemsView = gemsModule.view.strict;

        // The popup binding is cloned once under bindingParent and kept hidden until showPopup
        // uses it for a weapon reward.
        var weaponRewardBinding = upgradeData.weaponRewardBinding.clone(parent: bindingParent);
        weaponRewardBinding.gameObject.SetActive(false);
        weaponRewardBindingInit = new WeaponRewardBinding.Init(weaponRewardBinding, carMaterialFactory);

        foreach (var weaponModel in upgradeData.weapons.a) {
          // if we got no reward for this weapon unlock it instantly - it was unlocked by default
          if (weaponRewards.find(_ => _.weapon == weaponModel.data).valueOut(out var reward)) {
            // For example, a reward at level 3 has levelId 2, so the weapon is unlocked here once
            // the player level value is 2 or more.
            if (playerLevelModel.value >= reward.unlockAtPlayerLevel.levelId) weaponModel.unlock();
          }
          else weaponModel.unlock();
        }

        // change._2 is the new level. Only rewards whose levelId equals it are granted, so a level
        // passed over within one change is not looked up.
        playerLevelModel.rx.changes().subscribe(dt, change => {
          foreach (var reward in getRewardForLevel(change._2)) {
            reward.voidFold(
              gemReward => {
                // The uint count is converted to int before being added to the saved gem total.
                gemsModel.savedValue += gemReward.count.toIntClamped();
                animateGem(gemsView.gameCurrencyImage.transform, gemsView.currencyText, gemsView.isActive); 
              }, 
              (weaponReward) => {
                var weapon = WeaponModel.a(weaponReward.weapon);
                weapon.unlock();
                // With no selected car the weapon stays unlocked, but no popup is shown and an
                // error is logged.
                if (selectedCar.value.valueOut(out var car)) {
                  weaponRewardBindingInit.showPopup(car, weapon);  
                } else {
                  Log.d.error($"Got new weapon reward but wasn't able to show {nameof(weaponRewardBinding)} because {nameof(selectedCar)} was None");
                }
              }
            );
          }
        });
        
        // This runs on every console show, so the command is registered each time the console
        // opens, until the Init is disposed.
        DConsole.OnShow onShow = dc => {
          var dcReg = dc.registrarFor("Unlock stuff");
          dcReg.register("Unlock all weapons", () => {
            foreach (var weaponReward in backing._weaponRewards) {
              var weaponModel = WeaponModel.a(weaponReward.weapon);
              weaponModel.unlock();
            }
          });
        };
        DConsole.instance.onShow += onShow;
        dt.track(() => DConsole.instance.onShow -= onShow);
      }

      void animateGem(
        Transform gemPrefab,
        Text gemsCount,
        IRxVal<bool> gemsViewActive
      ) {
        // If the gem counter is hidden, no animation runs and the shown value is refreshed right
        // away.
        if (!gemsViewActive.value) {
          gemsModel.refreshViewValue();
        }
        else {
          var gem = gemPrefab.clone(parent: bindingParent);
          var trk = gem.gameObject.asDisposableTracker();

          // Worked example: with p1 at (0,5,0) and p3 at (4,5,0), p2 is (2,3,0). That is midway in
          // x, 2 units below the start, and at the start's depth.
          var p1 = expBindingInit.number.transform.position;
          var p3 = gemsCount.transform.position;
          var p2 = new Vector3((p3.x + p1.x) / 2, p1.y - 2, p1.z);
          // The timeline first grows the gem from 1x to 3x over 1s while it moves to p2. After a
          // 0.5s pause it shrinks back over 0.5s while it moves to the counter. The sound callback
          // uses a negative delay equal to the longest collect clip, so it is placed that much
          // before the flight ends.
          TweenManager tween = TweenTimeline.Builder.create()
            .append(
              TweenTimeline.parallel(
                Tweener.tweenPosition(gem, p1, p2, Eases.quadOut, 1f),
                Tweener.tweenScale(
                  gem,
                  Vector3.one,
                  Vector3.one * 3f,
                  Eases.quadOut,
                  1f
                )
              ).build()
            )
            .appendWithDelay(
              0.5f.second(),
              TweenTimeline.parallel(
                Tweener.tweenPosition(gem, p2, p3, Eases.quadIn, .5f),
                Tweener.tweenScale(gem, Vector3.one * 3f, Vector3.one, Eases.quadIn, .5f)
              ).build()
            )
            .appendWithDelay(
              (-gemsModule.collectSound.maxAudioClipLength).seconds(),
              new TweenCallback(_ => gemsModule.collectSound.playIfSet())
            )
            .build().managed();
          // Tracking the playing tween on trk ties it to the lifetime of the cloned gem object.
          trk.track(tween.play());

          // Cleanup is shared by normal completion and by the early stop below. The counter text
          // is only refreshed here, after the gem arrives.
          void end() {
            gemsModel.refreshViewValue();
            Destroy(gem.gameObject);
          }

          tween.onEnd.toFuture().onComplete(_ => end());
          // If the counter hides mid-flight, the tween is stopped and cleanup runs at once. The
          // gem check skips this when the clone has already been destroyed. The subscription is
          // tied to trk, so it goes away with the clone.
          gemsViewActive.changes()
            .map(tpl => tpl._1 && !tpl._2)  // become inactive
            .filter(viewBecomeInactive => (viewBecomeInactive && gem))  // if obj still exists
            .discardValue().subscribeForOneEvent(trk, _ => {
              tween.stop();
              end();
            });
        }
      }

      /// <summary>
      /// Gem rewards are yielded before weapon rewards. Because find returns at most the first
      /// match per array, a level yields at most one gem reward and one weapon reward.
      /// </summary>
      IEnumerable<Either<GemReward, WeaponReward>> getRewardForLevel(int level) {
        foreach (var gemReward in backing._gemRewards.find(_ => _.unlockAtPlayerLevel.levelId == level)) {
          yield return gemReward.left().r<WeaponReward>();
        }
        foreach (var weaponReward in backing._weaponRewards.find(_ => _.unlockAtPlayerLevel.levelId == level)) {
          yield return weaponReward.right().l<GemReward>();
        }
      }
    }
  }
}
