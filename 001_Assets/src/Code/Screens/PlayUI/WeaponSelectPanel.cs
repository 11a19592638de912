/*
 * Lets the player pick two weapons and delivers the pair through a future. The Init constructor
 * chooses a path up front. With exactly two unlocked weapons the pair is returned at once and the
 * panel stays hidden. With more, it shows one button per weapon, keeps a click-driven selection of
 * at most two, and completes the future from the play button. Each button carries two "new" tags
 * whose visibility follows a per-weapon player pref and the button's state; every subscription
 * goes into one tracker that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public
  class WeaponSelectPanel : MonoBehaviour {
    [SerializeField, NotNull] private Assets.Code.Screens.Bindings.ToggleBinding playButton;
    [SerializeField, NotNull] private WeaponButton buttonPrefab;
    [SerializeField, NotNull] private Transform buttonsParent;
    [SerializeField, NotNull] private GameObject newSelected;
    [SerializeField, NotNull] private GameObject newUnlocked;

    public class Init : IDisposable {
      private readonly IDisposableTracker dt = new DisposableTracker();
      /// <summary>
      /// Assigned only in the two-unlocked and more-than-two branches; the fewer-than-two branch
      /// leaves it unset.
      /// </summary>
      public readonly Future<Tpl<WeaponModel, WeaponModel>> onWeaponsSelected;

      public struct ButtonWithNewTag {
        public readonly WeaponButton.Init weaponButtonInit;
        public readonly PrefVal<bool> isNewPref;
        private readonly GameObject newSelected;
        private readonly GameObject newUnlocked;

        public ButtonWithNewTag(
          WeaponButton.Init weaponButtonInit, GameObject newSelected, GameObject newUnlocked, bool unlockedFromStart
        ) {
          this.weaponButtonInit = weaponButtonInit;
          this.newSelected = newSelected;
          this.newUnlocked = newUnlocked;
          // Keyed per weapon SKU and defaulting to true unless the weapon was unlocked from the
          // start, so starting weapons show no "new" tag.
          isNewPref = PrefVal.player.boolean($"{weaponButtonInit.model.data.sku}-isNew", !unlockedFromStart);
        }

        public void setState(WeaponButton.Init.State state) {
          weaponButtonInit.setState(state);
          // A tag shows only while its pref is still true, with "new selected" and "new unlocked"
          // tied to their matching states; locked buttons show neither.
          newSelected.gameObject.SetActive(isNewPref.value && state == WeaponButton.Init.State.Selected);
          newUnlocked.gameObject.SetActive(isNewPref.value && state == WeaponButton.Init.State.Unlocked);
        }
      }

      public Init(
        WeaponSelectPanel backing, ImmutableArray<WeaponModel> weapons, Option<SoundInfo> weaponSelectSound
      ) {
        // Hidden by default; only the more-than-two branch shows it again.
        backing.gameObject.SetActive(false);

        var unlockedWeapons = weapons.Where(a => !a.isLocked.value).ToArray();

        if (unlockedWeapons.Length < 2) {
          Log.d.error("This should never happen, there should not be less than 2 unlocked weapons.");
        }
        else if (unlockedWeapons.Length == 2) {
          onWeaponsSelected = Future<Tpl<WeaponModel, WeaponModel>>.successful(F.t(unlockedWeapons[0], unlockedWeapons[1]));
        }
        else {
          // weaponSelected is the completer that the play-button handler later completes.
          onWeaponsSelected = Future<Tpl<WeaponModel, WeaponModel>>.async(out var weaponSelected);
          weaponSelectSound.playIfSet();
          backing.gameObject.SetActive(true);
          backing.playButton.setEnabled(true);

          var buttons = weapons
            .Select((weaponModel, index) => {
              // Buttons are made for every weapon, locked ones included, which then display the
              // Locked state.
              var weaponButton = backing.buttonPrefab.clone(null, null, backing.buttonsParent);
              var weaponInit = new WeaponButton.Init(weaponButton, weaponModel);
              // unlockedFromStart depends on position: the first two entries of the weapons array
              // count as starting weapons.
              return new ButtonWithNewTag(
                weaponInit,
                UnityEngine.Object.Instantiate(backing.newSelected, weaponButton.transform).tap(a => a.SetActive(false)),
                UnityEngine.Object.Instantiate(backing.newUnlocked, weaponButton.transform).tap(a => a.SetActive(false)),
                unlockedFromStart: index < 2
              );
            })
            .ToImmutableArray();

          // Kept in click order, so index 0 is the oldest selection and the first to be dropped.
          List<ButtonWithNewTag> selectedButtons = new List<ButtonWithNewTag>();

          // Recomputes every button's state from its lock flag and membership in the selection; it
          // runs after each change.
          Action updateStates = () => {
            foreach (var button in buttons)
              button.setState(
                button.weaponButtonInit.model.isLocked.value
                  ? WeaponButton.Init.State.Locked
                  : selectedButtons.Contains(button)
                    ? WeaponButton.Init.State.Selected
                    : WeaponButton.Init.State.Unlocked
              );
          };

          updateStates();

          foreach (var btn in buttons)
            btn.weaponButtonInit.onClick.subscribe(
              dt, _ => {
                // Clicking toggles membership, and a third pick evicts the oldest: with [A, B]
                // selected, clicking C gives [B, C], and clicking B then gives [C].
                if (selectedButtons.Contains(btn))
                  selectedButtons.Remove(btn);
                else if (selectedButtons.Count < 2)
                  selectedButtons.Add(btn);
                else if (selectedButtons.Count >= 2) {
                  selectedButtons.Remove(selectedButtons.First());
                  selectedButtons.Add(btn);
                }

                updateStates();
              }

            );

          // One generator, seeded once, serves every play press.
          var rng = Rng.now;

          backing.playButton.uiClick.subscribe(
            dt, _ => {
              if (selectedButtons.Count == 2) {
                var weapon1 = selectedButtons[0];
                var weapon2 = selectedButtons[1];
                weapon1.isNewPref.value = false;
                weapon2.isNewPref.value = false;
                // The tuple puts the second-selected weapon first.
                weaponSelected.complete(F.t(weapon2.weaponButtonInit.model, weapon1.weaponButtonInit.model));
              }
              else {
                // With fewer than two chosen, unlocked unselected weapons are added at random, but
                // the future is not completed; a further press is needed. Example: one chosen
                // gives remainingCount 1.
                var remainingCount = 2 - selectedButtons.Count;
                var randomButtons = buttons
                    .Where(
                      b => {
                        // Exclude currently selected ones
                        var isNotSelected = selectedButtons.All(s => s.weaponButtonInit.model != b.weaponButtonInit.model);
                        // And exlude locked
                        return isNotSelected && !b.weaponButtonInit.model.isLocked.value;
                      }
                    ).takeRandomly(remainingCount, ref rng).ToArray();

                selectedButtons.AddRange(randomButtons);

                updateStates();
              }
            }
          );
        }
      }

      /// <summary>
      /// Releases the tracked click subscriptions, so buttons stop changing the selection or
      /// completing the future.
      /// </summary>
      public void Dispose() => dt.Dispose();
    }
  }
}
