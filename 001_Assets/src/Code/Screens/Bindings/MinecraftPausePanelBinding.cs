/*
 * Wires a pause panel that has tools, shop and settings tabs, a no-ads button, a map button and an
 * animated coin counter. Init builds everything in its constructor and registers its subscriptions
 * on one tracker. Dispose ends those subscriptions, snaps the shown coins to the saved amount and
 * stops any running count animation. One reactive reference holds the selected tab. Header clicks,
 * the shop tutorial reaching its select stage and a purchase that fails for lack of coins all
 * write to it, and its subscriber shows the matching tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Blocks;
using Assets.Code.Extensions;
using Assets.Code.Init.ScreensInitPart;
using Assets.Code.Models;
using Assets.Code.Models.ABTests;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Shop;
using Code.Blocks;
using Code.Blocks.MinecraftUpgradables;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.Components;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components.sorting_layer;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  using com.beltelor.LORVARELLib.Reactive;
  public class MinecraftPausePanelBinding : MonoBehaviour {
    [SerializeField, NotNull] PausePanelBinding _pausePanelBinding;
    public PausePanelBinding pausePanelBinding => _pausePanelBinding;
    [SerializeField, NotNull] MinecraftUpgradesAndConsumablesBinding minecraftUpgradesAndConsumablesBinding;
    [SerializeField] Tab toolsTab;
    [SerializeField] Tab shopTab;
    [SerializeField] Tab settingsTab;
    [SerializeField, NotNull] UIClickForwarder noAds;
    [SerializeField, NotNull] UIClickForwarder mapButton;
    [SerializeField, NotNull] UIClickForwarder _resetLevel;
    public UIClickForwarder resetLevel => _resetLevel;
    [SerializeField, NotNull] MinecraftColorsSO minecraftColors;
    [SerializeField, NotNull] CanvasSortingLayer _tint;
    public CanvasSortingLayer tint => _tint;
    [SerializeField, NotNull] SoundInfo tabSelectSound;

    /// <summary>
    /// Pairs a header toggle with its panel. Equality compares both fields, and tab selection
    /// relies on it to decide which tab to show.
    /// </summary>
    [Serializable] public struct Tab : IEquatable<Tab> {
      [SerializeField, NotNull] ToggleBinding _header;
      public ToggleBinding header => _header;
      [SerializeField, NotNull] GameObject _panel;
      public GameObject panel => _panel;

      public Tab(ToggleBinding _header, GameObject _panel) {
        this._header = _header;
        this._panel = _panel;
      }

      public override string ToString() => $"Tab(_header: {_header}, _panel: {_panel})";

      public override int GetHashCode() {
        unchecked {
          var hash = 0;
          hash = (hash * 397) ^ (_header == null ? 0 : _header.GetHashCode());
          hash = (hash * 397) ^ (_panel == null ? 0 : _panel.GetHashCode());
          return hash;
        }
      }

      public bool Equals(Tab other) => _header.Equals(other._header) && _panel.Equals(other._panel);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is Tab && Equals((Tab) obj);
      }

      public static bool operator ==(Tab left, Tab right) => left.Equals(right);
      public static bool operator !=(Tab left, Tab right) => !left.Equals(right);
    }

    public class Init : IDisposable {
      readonly MinecraftPausePanelBinding backing;
      readonly GameCoinsModel gameCoins;
      public readonly PausePanelBinding pausePanelBinding;
      public readonly MinecraftUpgradesAndConsumablesBinding.Init upgradesAndConsumables;
      /// <summary>
      /// Starts as an empty disposable so it can be disposed unconditionally before the first
      /// animation begins.
      /// </summary>
      IDisposable coinAnimationCoroutine = F.emptyDisposable;
      public IObservable<Consumable> purchasedConsumable => upgradesAndConsumables.purchasedConsumable;
      readonly IDisposableTracker tracker = new DisposableTracker();
      public CanvasSortingLayer tint => backing.tint;
      public IObservable<Unit> mapButtonClick => backing.mapButton.onClick;

      public void Dispose() {
        tracker.Dispose();
        // Sets the final coin number, because the animation stopped on the next line might
        // otherwise be left mid-count.
        gameCoins.viewValue = gameCoins.savedValue;
        coinAnimationCoroutine.Dispose();
      }

      public Init(
        MinecraftPausePanelBinding backing, MinecraftUpgradeModels upgradeModels,
        IScreen<ScreensEnum> playScreen, ScreensInitPart.ShopDialog createShopDialog, GameCoinsModel gameCoins, IRxVal<bool> showNoAdsButton,
        IObserver<ScreenEvent> eventStream, Option<ITLPIAB> iab, Option<ShopTutorialTrigger.ShopTutorialParams> maybeShopTutorialParams,
        BlockGridManager blockGridManager, PrefVal<bool> shopTutorialFinished
      ) {
        this.backing = backing;
        this.gameCoins = gameCoins;
        pausePanelBinding = backing._pausePanelBinding;

        // Each change of saved coins cancels the running animation and counts the shown value from
        // its current number to the new total over one second, rounding up. For example, shown 100
        // and saved 160 counts 100 to 160, and a change mid-count restarts from the number shown
        // at that moment.
        gameCoins.savedRx.subscribe(tracker, savedCoins => {
          coinAnimationCoroutine.Dispose();
          coinAnimationCoroutine = ASync.StartCoroutine(coroutine(Tweener.a(TweenOps.tween(TweenOps.intCeiled, gameCoins.viewValue, savedCoins, false, Eases.linear, 1), gameCoins.viewValue, (c, __, _) => gameCoins.viewValue = c)));
        });

        // Purchasing
        var shopDialog = createShopDialog(
          playScreen, backing.shopTab.panel.transform, _ => { }
        );
        tracker.track(shopDialog);

        // No Ads
        showNoAdsButton.subscribe(tracker, backing.noAds.gameObject.SetActive);
        // A click is pushed only while showNoAdsButton currently holds true.
        backing
          .noAds.onClick
          .filter(_ => showNoAdsButton.value)
          .subscribe(tracker, _ => eventStream.push(ScreenEventNoAdsClicked.instance));

        // Dialog tabs
        var tabs = new[] { backing.toolsTab, backing.shopTab, backing.settingsTab };

        upgradesAndConsumables = new MinecraftUpgradesAndConsumablesBinding.Init(
          backing.minecraftUpgradesAndConsumablesBinding, upgradeModels, gameCoins, backing.minecraftColors, tracker, maybeShopTutorialParams, blockGridManager
        );

        // The tools and shop tabs are shown when the tutorial is finished, or when a shop tutorial
        // exists and its state is anything but Active. With no tutorial and not finished, the fold
        // yields false and both stay hidden.
        var toolsAndShopTabsShown = shopTutorialFinished.zip(upgradesAndConsumables.maybeShopTutorialInit.map(_ => _.state).extract(), 
          (tutorialFinished, maybeShopState) => tutorialFinished || maybeShopState.fold(false, _state => _state != ShopTutorialTrigger.Init.State.Active));
        toolsAndShopTabsShown.subscribe(tracker, active => {
            backing.shopTab.header.gameObject.SetActive(active);
            backing.toolsTab.header.gameObject.SetActive(active);
          }
        );

        // The start tab follows the visibility just computed: tools if visible, otherwise
        // settings, so the first selection is a shown tab.
        var selectedTabRef = RxRef.a(toolsAndShopTabsShown.value ? backing.toolsTab : backing.settingsTab);

        foreach (var shopTutorial in upgradesAndConsumables.maybeShopTutorialInit) {
          shopTutorial.state.subscribe(tracker, _state => {
            if (_state == ShopTutorialTrigger.Init.State.SelectStage) selectedTabRef.value = backing.toolsTab;
            });
        }

        upgradesAndConsumables.notEnoughMoneyForPurchasing.subscribe(tracker, _ => selectedTabRef.value = backing.shopTab);

        tabs.map(tab => tab.header.uiClick.map(_ => tab)).joinAll()
          .subscribe(tracker, tab => {
            backing.tabSelectSound.play();
            selectedTabRef.value = tab;
          });

        selectedTabRef.subscribe(tracker, activatedTab => {
          // Opening settings or shop reports a store view only when iab is present and its current
          // billingSupported value yields something to call trackStoreView on.
          if (activatedTab == backing.settingsTab || activatedTab == backing.shopTab) iab.flatMap(
            iab_ => iab_.billingSupported.value
          ).flatten().each(_ => _.trackStoreView());

          // Matching relies on Tab equality, so the selected tab's header is enabled and its panel
          // activated, while the others are turned off.
          foreach (var tab in tabs) {
            var active = tab == activatedTab;
            tab.header.setEnabled(active);
            tab.panel.SetActive(active);
          }
        });
      }

      /// <summary>
      /// Drives the tween by hand on a real-time interval that pauses while an ad is showing. Each
      /// frame sets elapsed time to duration times the interval's fraction. The call after the loop
      /// applies the full duration, so the end value is set even if the last frame fell short.
      /// </summary>
      static IEnumerator coroutine(TweenTimelineElement t) {
        var interval = new CoroutineInterval(t.duration.seconds(), TimeContext.realTimeButPauseWhenAdIsShowing);

        foreach (var perc in interval) {
          t.setRelativeTimePassed(0, t.duration * perc.value, cycleCallback: false);
          yield return null;
        }

        t.setRelativeTimePassed(0, t.duration);
      }
    }
  }
}
