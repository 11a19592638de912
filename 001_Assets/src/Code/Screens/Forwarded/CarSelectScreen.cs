/*
 * Runs a paged car-selection screen. The serialized CarSelectScreen component holds prefabs and UI
 * references, and createScreen builds an Init that wires the carousel, arrows, pagination, swipes
 * and a car-unlock controller. On each enter, initPages fills pooled grids with pooled car buttons
 * through PageInstantiator, itemsPerPage buttons per grid. It appends the unlock page when an
 * unlockable car exists and opens on the saved car's page. Clicking a button on another page
 * scrolls there, while clicking one on the current page saves the car id and pushes the car to
 * _carClick. A newly unlocked car darkens the background, scrolls into view and scales in, and the
 * shared turnOffControls flag blocks arrows, swipes, clicks and back until the darkening fades
 * out.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Ads;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using Assets.Code.Utils;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Swiping;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using DG.Tweening;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Pools;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using Assets.modules.legacy_block_bar;
using Assets.modules.screen_controller;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Functional.F;
using Assets.modules;
using unity_setting_handles;
using Code.Screens.Forwarded;
using GenerationAttributes;
using CarsSkinModel = Assets.Code.Models.CarsSkinModel;
using Object = UnityEngine.Object;
using SinusoidScale = com.beltelor.LORVARELLib.Components.animations.SinusoidScale;

namespace Assets.Code.Screens.Forwarded {
    [Generate, AdvancedInspector]
    public class CarSelectScreen : CarSelectScreenPaged {
        /// <summary>
        /// Casts config to FKRsGameConfig, so any other config type throws an InvalidCastException.
        /// carUnlocksControllerOpt must be some; if it is empty, getOrThrow throws with the
        /// formatted message.
        /// </summary>
        public override CarSelectScreenBase.Init createScreen(
            WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics,
            Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, Camera canvasCamera,
            IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion,
            IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar
        ) => new Init(
            this, world, (FKRsGameConfig) config, ads, analytics,
            carUnlocksControllerOpt.getOrThrow($"{nameof(carUnlocksControllerOpt)} needs to be some for {nameof(CarSelectScreen)}. Yay shitty design!").strict,
            canvasCamera, mouse, ggPromotion, inAppPurchasesEnabled, carMaterialFactory
        );

        /// <summary>
        /// Inspector group name shared by the four darken-background field declarations below.
        /// </summary>
        private const string
            GROUP_DARKEN_BACKGROUND = "Darken Background";

        /// <summary>
        /// Instantiated by the grid pool; each instance is one carousel page holding up to
        /// itemsPerPage buttons. FormerlySerializedAs keeps values saved under the old field name.
        /// </summary>
        [UsedImplicitly] [SerializeField] [NotNull] [FormerlySerializedAs("grid")]
        GameObject gridPrefab;
        /// <summary>
        /// Instantiated by the button pool, one instance per playable car.
        /// </summary>
        [UsedImplicitly] [SerializeField] [NotNull] [FormerlySerializedAs("button")]
        CarButton buttonPrefab;

        /// <summary>
        /// Their clicks move the carousel one page, but only while turnOffControls is false.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull] UIClickForwarder nextButton, prevButton;
        /// <summary>
        /// Shows 1-based page numbers; its click values are converted to 0-based carousel pages.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull] BlockBarLegacy pagination;

        /// <summary>
        /// Instantiated once under the carousel; its binding's game object becomes the final
        /// carousel page whenever an unlockable car exists.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull] CarUnlockBinding carUnlockPrefab;
        /// <summary>
        /// Used by unlockedNewCar: scale-out particles play on the new button and are destroyed
        /// after the fade-out, and green-text particles are destroyed 5 s after their main
        /// duration.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull] ParticleSystem carGreenTextParticlePrefab, carScaleOutParticlePrefab;

        /// <summary>
        /// Starts inactive and fully transparent; it is tweened to black at alpha 0.7 when
        /// darkening and back to alpha 0 when lightening.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull, Group(GROUP_DARKEN_BACKGROUND)]
        Image darkenBackground;
        /// <summary>
        /// Length in seconds of both the darken tween and the lighten tween.
        /// </summary>
        [UsedImplicitly] [SerializeField, Group(GROUP_DARKEN_BACKGROUND)]
        float darkenBackgroundTweenDurationS;
        /// <summary>
        /// The first ease is applied when darkening, the second when lightening.
        /// </summary>
        [UsedImplicitly] [SerializeField, Group(GROUP_DARKEN_BACKGROUND)]
        Ease darkenBackgroundEase, lightenBackgroundEase;

        /// <summary>
        /// Its sorting order is 200 while a new car is being revealed and 1 otherwise, so the
        /// revealed button, at orders 202 and 400, draws above it.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull, Group(GROUP_DARKEN_BACKGROUND)]
        Canvas darkenBackgroundCanvas;
        /// <summary>
        /// Their sorting order drops to 0 while darkened and returns to 2 after the fade-out; they
        /// are enabled only when there are at least two pages.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull]
        Canvas leftArrow, rightArrow;

        /// <summary>
        /// Swipes are forwarded to the carousel only while movementEnabled is true.
        /// </summary>
        [UsedImplicitly] [SerializeField, NotNull]
        SwipeMonoBehaviour swipe;

        /// <summary>
        /// Buttons are doubled when one car fills a page: itemsPerPage 1 gives (2,2,2) and any
        /// other value gives (1,1,1). This is used both for pooled buttons and as the unlock tween
        /// target.
        /// </summary>
        static Vector3 carButtonSize(int itemsPerPage) => Vector3.one * (itemsPerPage == 1 ? 2 : 1);

        /// <summary>
        /// Runtime state of the screen; the surrounding component only supplies serialized
        /// references through backing.
        /// </summary>
        public class Init : CarSelectScreenPaged.Init, IScreenWithCoinsView {
            readonly CarSelectScreen backing;
            readonly WorldModel world;
            readonly FKRsGameConfig config;

            /// <summary>
            /// indexToPage divides by this value, so the config must yield at least 1.
            /// </summary>
            readonly int itemsPerPage;
            /// <summary>
            /// Player preference keyed per world prefix, holding the unique id of the last car the
            /// player selected.
            /// </summary>
            readonly PrefVal<string> lastUniqueId;
            readonly PageInstantiator pageInstantiator;

            /// <summary>
            /// Emits once each time the lighten tween finishes, after controls are re-enabled and
            /// the darken image is hidden.
            /// </summary>
            readonly Observable<Unit> onDarkenFadeOut;
            /// <summary>
            /// turnOffControls is true while the background is darkened or fading.
            /// darkenBackgroundActive is the unlock flow's request to darken.
            /// </summary>
            readonly IRxRef<bool> turnOffControls = RxRef.a(false), darkenBackgroundActive = RxRef.a(false);
            /// <summary>
            /// Kept in the same order as pageInstantiator.buttons, so car index i sits on page i /
            /// itemsPerPage.
            /// </summary>
            ImmutableArray<CarsSkinModel> cars;

            /// <summary>
            /// Recorded in onLeave; when true, initPages reopens on the last page instead of the
            /// saved car's page.
            /// </summary>
            bool whenLeavingScreenWasOnCarUnlockPage;
            /// <summary>
            /// Mirrors the negation of turnOffControls so the swipe filter can read it
            /// synchronously.
            /// </summary>
            bool movementEnabled;

            public readonly WorldCarUnlocksController carUnlocksData;

            public override Option<IScreenWithCoinsView> asScreenWithCoinsView =>
                some((IScreenWithCoinsView) this);

            BlockBarLegacy pagination => backing.pagination;

            public override GameObject gameObject => backing.gameObject;
            /// <summary>
            /// Constant flags: this screen shows the coins view and hides the experience and
            /// premium-currency views.
            /// </summary>
            public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
            public IRxVal<bool> expViewEnabled => RxVal.cached(false);
            public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(false);

            public Init(
                CarSelectScreen backing, WorldModel world, FKRsGameConfig config, RewardedAds ads, LORVARELAnalytics analytics,
                CarUnlocksController carUnlocksController,
                Camera canvasCamera, IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion,
                IRxVal<bool> inAppPurchasesEnabled,
                CarMaterialFactory carMaterialFactory
            ) : base(backing, canvasCamera, mouse, ScreensEnum.CarSelect) {
                this.backing = backing;
                this.world = world;
                this.config = config;

                // Hidden and at alpha 0 from the start, so the first darken tween fades in from
                // transparent.
                backing.darkenBackground.gameObject.SetActive(false);
                backing.darkenBackground.color = backing.darkenBackground.color.withAlpha(0);
                itemsPerPage = config.carSelectCfg.itemsPerPage.toIntClamped();
                lastUniqueId = PrefVal.player.str($"lastCarSku|{world.binding.prefix}", "");

                {
                    // Button and grid pools both instantiate from the serialized prefabs and
                    // receive the screen's transform, so released objects are reused across every
                    // initPages call.
                    var buttonPool = GameObjectPool.a(GameObjectPool.Init<CarButton>.withReparenting(
                        "Car button pool", () => Object.Instantiate(backing.buttonPrefab),
                        null, null, false, backing.transform
                    ));
                    var gridPool = GameObjectPool.a(GameObjectPool.Init<GameObject>.withReparenting(
                        "Grid pool", () => Object.Instantiate(backing.gridPrefab),
                        null, null, false, backing.transform
                    ));
                    // Per-world player preference storing an optional string id, serialized as an
                    // option of string and handed to the unlock controller.
                    var carToUnlockForWorld = PrefVal.player.custom(
                        $"carToUnlockForWorld|{world.name}",
                        Option<string>.None,
                        SerializedRW.opt(SerializedRW.str)
                    );
                    // The unlock binding is instantiated under the carousel because
                    // getAllPagesForCarousel adds its object as a carousel page. The controller
                    // receives unlockedNewCar as its callback.
                    var unlockBinding = Object.Instantiate(backing.carUnlockPrefab, carousel.transform, false);
                    carUnlocksData = new WorldCarUnlocksController(world.carsSkinModelsWithoutDefaultCars.ToImmutableArray(), carToUnlockForWorld, unlockBinding, ads,
                        this.analyticsScreenName(), unlockedNewCar, analytics, carUnlocksController,
                        ggPromotion.flatMap(promo => promo.promoCarDataOpt.map(data => new GreedyGameCarSelectData(data, backing.transform))), inAppPurchasesEnabled,
                        carMaterialFactory
                    );
                    // Registered with the screen tracker, so the controller is disposed together
                    // with the screen's other subscriptions.
                    track(carUnlocksData);
                    pageInstantiator = new PageInstantiator(itemsPerPage, gridPool, buttonPool,
                        carousel.transform, buttonClicked, carUnlocksData, carMaterialFactory);
                }

                backing.prevButton.onClick.subscribe(tracker, _ => {
                    if (!turnOffControls.value) carousel.prevPage();
                });
                backing.nextButton.onClick.subscribe(tracker, _ => {
                    if (!turnOffControls.value) carousel.nextPage();
                });
                // Pagination numbers are 1-based, so clicking number 3 animates to carousel page
                // 2.
                backing.pagination.click.subscribe(tracker, number => carousel.setPageAnimated(number-1));
                // Each page change updates the highlighted pagination dot and limits which car
                // sprites are shown.
                carousel.page.subscribe(tracker, index => {
                    backing.pagination.activeActions = index+1;
                    onPageChange(index);
                });
                turnOffControls.subscribe(tracker, animating => movementEnabled = !animating);

                var darkenFadeOut = new Subject<Unit>();
                onDarkenFadeOut = darkenFadeOut;
                // Darkening runs while the zip of darkenBackgroundActive and isUnlockAnimating
                // through F.or2 is true. Controls are locked as soon as darkening starts, but they
                // unlock only when the lighten tween completes.
                darkenBackgroundActive.zip(carUnlocksData.isUnlockAnimating, F.or2).subscribe(tracker, active => {
                    if (active) {
                        backing.darkenBackground.gameObject.SetActive(true);
                        turnOffControls.value = true;
                        tracker.track(backing.darkenBackground
                            .DOColor(Color.black.withAlpha(0.7f), backing.darkenBackgroundTweenDurationS)
                            .SetEase(backing.darkenBackgroundEase)
                            .toDisposable());
                        // Dropping the arrows to sorting order 0 puts them behind the darkened
                        // background.
                        backing.leftArrow.sortingOrder = 0;
                        backing.rightArrow.sortingOrder = 0;
                    }
                    else if (backing.darkenBackground.gameObject.activeInHierarchy)
                        tracker.track(backing.darkenBackground
                            .DOColor(Color.black.withAlpha(0f), backing.darkenBackgroundTweenDurationS)
                            .SetEase(backing.lightenBackgroundEase)
                            .OnComplete(() => {
                                turnOffControls.value = false;
                                backing.darkenBackground.gameObject.SetActive(false);
                                backing.leftArrow.sortingOrder = 2;
                                backing.rightArrow.sortingOrder = 2;
                                darkenFadeOut.push(unit);
                            })
                            .toDisposable());
                });

                // Starts with the darken canvas at its rear order of 1.
                darkenBackgroundCanvasChangeSortingOrder(false);

                // The Unity object bool check skips pagination setup when the reference is missing
                // or destroyed.
                if (pagination) {
                    // Arrows need two or more pages, and dots are shown only for 2 to 10 pages.
                    // With 12 pages, for example, the arrows stay on and the dots are hidden.
                    pageCount.subscribe(tracker, count => {
                        backing.leftArrow.enabled = count >= 2;
                        backing.rightArrow.enabled = count >= 2;

                        pagination.maxActions = (uint) count;

                        pagination.gameObject.SetActive(count >= 2 && count <= 10);
                    });
                }

                // Swipes are ignored while an unlock animation or fade has the controls locked.
                backing.swipe.swipe
                    .filter(_ => movementEnabled)
                    .subscribe(tracker, carousel.handleCarouselSwipe);
            }

            void darkenBackgroundCanvasChangeSortingOrder(bool setToFront) {
                backing.darkenBackgroundCanvas.sortingOrder = setToFront ? 200 : 1;
            }

            void onPageChange(int page) {
                refreshVisibleCars(page);
            }

            /// <summary>
            /// Reveals a just-unlocked car. It appends a button, lifts it above the darkened
            /// background, darkens, jumps to the last page and animates back to the car's page,
            /// then scales the button in from zero. Once the background finishes fading out, the
            /// saved sorting values are restored and the particles are destroyed.
            /// </summary>
            void unlockedNewCar(
                CarsSkinModel newCar
            ) {
                // Appending keeps cars aligned with pageInstantiator.buttons, because addNewCar
                // also adds at the end.
                cars = cars.Add(newCar);
                var button = pageInstantiator.addNewCar(newCar);
                button.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SortingLayers.Foreground, 300);
                var fadeOutParticles = Object.Instantiate(backing.carScaleOutParticlePrefab, button.transform, false);
                button.buttonCanvas.overrideSorting = true;
                // The previous canvas layers and orders are captured here so the onDarkenFadeOut
                // handler can restore them exactly.
                var greenTextSortingOrderPrev = button.greenTextCanvas.sortingOrder;
                var buttonSortingOrderPrev = button.buttonCanvas.sortingOrder;
                var greenTextSortingLayerPrev = button.greenTextCanvas.sortingLayerID;
                var buttonSortingLayerPrev = button.buttonCanvas.sortingLayerID;
                button.buttonCanvas.sortingLayerID = (int) SortingLayers.Foreground;
                button.greenTextCanvas.sortingLayerID = (int) SortingLayers.Foreground;
                // Orders 400 and 202 place the button above the darken canvas, which is raised to
                // 200 further down.
                button.greenTextCanvas.sortingOrder = 400;
                button.buttonCanvas.sortingOrder = 202;
                button.showCarSprite.value = true;
                // Rebuilding the pages picks up a new grid when the added button started a new
                // page.
                var pageCount = commitCarouselPages();
                darkenBackgroundActive.value = true;
                // The loop runs only when a SinusoidScale is present; it is paused so it does not
                // fight the scale-in tween.
                var animation = button.gameObject.GetComponentSafe<SinusoidScale>();
                foreach (var sinusoidScale in animation) sinusoidScale.enabled = false;
                button.gameObject.transform.localScale = Vector3.zero;
                // Scales from zero to the normal button size over 1 second. The tween is created
                // paused and started only once the carousel has reached the car's page.
                var tween = button.gameObject.transform
                    .DOScale(carButtonSize(itemsPerPage), 1)
                    .OnComplete(() => {
                        foreach (var sinusoidScale in animation) sinusoidScale.enabled = true;
                        // Clearing the request starts the lighten tween when no unlock animation
                        // is still running; the cleanup below waits for that fade to finish.
                        darkenBackgroundActive.value = false;
                        var greenText =
                            Object.Instantiate(backing.carGreenTextParticlePrefab, button.greenTextBackground.transform, false);
                        greenText.transform.localPosition = Vector3.zero;
                        Object.Destroy(greenText.gameObject, greenText.main.duration + 5.0f);
                        onDarkenFadeOut.subscribeForOneEvent(tracker, _ => {
                            darkenBackgroundCanvasChangeSortingOrder(false);
                            button.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SortingLayers.Car, 0);
                            button.buttonCanvas.sortingLayerID = buttonSortingLayerPrev;
                            button.greenTextCanvas.sortingLayerID = greenTextSortingLayerPrev;
                            button.buttonCanvas.sortingOrder = buttonSortingOrderPrev;
                            button.greenTextCanvas.sortingOrder = greenTextSortingOrderPrev;
                            button.buttonCanvas.overrideSorting = false;
                            Object.Destroy(fadeOutParticles.gameObject);
                        });
                    })
                    .Pause();
                // If the id is somehow missing, getOrElse(pageCount) still yields a page. For
                // example, with itemsPerPage 4, a new car at index 8 lands on page 2.
                carousel.setPageInstantly(pageCount - 1);
                var page = indexToPage(carUniqueIdToIndex(newCar.binding.uniqueIdentifier).getOrElse(pageCount));
                carousel.setPageAnimated(page);
                darkenBackgroundCanvasChangeSortingOrder(true);
                // Controls are locked before the carousel moves, so no click or swipe can
                // interrupt the reveal.
                turnOffControls.value = true;

                // If the carousel is still scrolling, the scale-in and particles wait for the move
                // to finish; otherwise they start immediately.
                if (carousel.isMoving) carousel.movementComplete.subscribeForOneEvent(tracker, _ => {
                    tween.Play();
                    fadeOutParticles.Play();
                });
                else {
                    tween.Play();
                    fadeOutParticles.Play();
                }
            }

            void track(IDisposable sub) => tracker.track(sub);

            /// <summary>
            /// Only buttons on the active page and its wrapped neighbours show their sprites, and
            /// only the active page is marked high priority. For example, with 5 pages and active
            /// page 0, pages 4, 0 and 1 are shown. pageCount includes the unlock page.
            /// </summary>
            void refreshVisibleCars(int activePage) {
                var nextPage = (activePage + 1).modPositive(pageCount.value);
                var prevPage = (activePage - 1).modPositive(pageCount.value);

                for (var i = 0; i < pageInstantiator.buttons.Count; i++) {
                    var page = indexToPage(i);
                    var show = page == activePage || page == nextPage || page == prevPage;
                    pageInstantiator.buttons[i]._1.highPriority.value = page == activePage;
                    pageInstantiator.buttons[i]._1.showCarSprite.value = show;
                }
            }

            /// <summary>
            /// The offer is refreshed before initPages because building the pages reads
            /// currentUnlockableCar to decide whether the unlock page is added.
            /// </summary>
            public override void onEnter() {
                base.onEnter();
                carUnlocksData.refreshOffer();
                carUnlocksData.carUnlockBinding.nextUnlockableCar.showCarSprite.value = true;
                initPages();
            }

            /// <summary>
            /// Returns all buttons and grids to their pools and records whether the last page was
            /// open; when an unlockable car exists, that page is the unlock page.
            /// </summary>
            public override void onLeave() {
                pageInstantiator.resetState();
                foreach (var bindingDisposableTpl in pageInstantiator.buttons) {
                    bindingDisposableTpl._1.showCarSprite.value = false;
                }

                whenLeavingScreenWasOnCarUnlockPage = carousel.page.value == carousel.elementsCount - 1;
                carUnlocksData.carUnlockBinding.nextUnlockableCar.showCarSprite.value = false;
                base.onLeave();
            }

            /// <summary>
            /// Rebuilds every page from scratch: it releases old buttons, recomputes the playable
            /// list, applies the carousel config, adds one button per car, and opens the remembered
            /// page.
            /// </summary>
            void initPages() {
                pageInstantiator.resetState();
                cars = getPlayableCarList(lastUniqueId.value);

                carousel.SpaceBetweenSelectedAndAdjacentPages = config.carSelectCfg.spaceBetweenSelectedAndAdjacentPages;
                carousel.SpaceBetweenOtherPages = config.carSelectCfg.spaceBetweenOtherPages;
                carousel.SelectedPageItemsScale = config.carSelectCfg.selectedPageItemsScale;
                carousel.OtherPagesItemsScale = config.carSelectCfg.otherPagesItemsScale;
                carousel.AdjacentToSelectedPageItemsScale = config.carSelectCfg.adjacentToSelectedPageItemsScale;
                carousel.disableDistantElements = some(1300f);
                carousel.wrapCarouselAround = config.carSelectCfg.wrapCarouselAround;

                // Opens on the saved car's page. If no car matches the saved id, it opens on the
                // last car when an unlockable car exists and on car 0 otherwise. For example, with
                // itemsPerPage 3, a saved car at index 7 gives page 2.
                var selectedCarIndex = carUniqueIdToIndex(lastUniqueId.value);
                var initialCarIndex = selectedCarIndex
                    .getOrElse(carUnlocksData.currentUnlockableCar.isSome ? cars.Length - 1 : 0);
                var initialPageIndex = indexToPage(initialCarIndex);

                foreach (var car in cars) pageInstantiator.addNewCar(car);
                var pageCount = commitCarouselPages();

                // pageCount is one past the last index, so the clamp turns it into the last page;
                // with 4 pages, 4 becomes 3.
                var index = whenLeavingScreenWasOnCarUnlockPage ? pageCount : initialPageIndex;
                index = Mathf.Clamp(index, 0, pageCount - 1);
                carousel.setPageInstantly(index);
                onPageChange(carousel.page.value);

                // When the controller requires it, the screen opens into a darkened, guided unlock
                // on the last page.
                if (carUnlocksData.shouldForceUnlock()) forceUnlock(carUnlocksData);
            }

            /// <summary>
            /// Replaces the carousel's elements with the current grids plus the optional unlock
            /// page, refreshes the carousel, and publishes the new count. The returned count
            /// includes the unlock page.
            /// </summary>
            int commitCarouselPages() {
                pageInstantiator.getAllPagesForCarousel(carousel);
                carousel.forceUpdate();
                pageCount.value = carousel.elementsCount;
                return carousel.elementsCount;
            }

            /// <summary>
            /// While controls are locked, back is consumed and the base handler is not called.
            /// </summary>
            public override bool handleBack()
                => turnOffControls.value || base.handleBack();

            /// <summary>
            /// Darkens the screen, scrolls to the last carousel element and runs finger hints until
            /// the first unlock click, which stops them.
            /// </summary>
            void forceUnlock(WorldCarUnlocksController worldCarUnlocksData) {
                darkenBackgroundActive.value = true;
                worldCarUnlocksData.carUnlockBinding.setActiveFingerAnimations(true);
                backing.darkenBackground.color = Color.black.withAlpha(0f);
                carousel.setPageAnimated(carousel.elementsCount - 1);
                worldCarUnlocksData.carUnlockBinding.unlockClicked.subscribeForOneEvent(tracker, _ => {
                    worldCarUnlocksData.carUnlockBinding.setActiveFingerAnimations(false);
                });
            }

            /// <summary>
            /// Playable cars are those unlocked or within the world's first unlockedCarCount
            /// entries. If the last-used car is not on the last page, it is passed with its index
            /// to removeAt. For example, with itemsPerPage 4 and 10 cars, the last page is 2, so a
            /// car at index 9 leaves the array untouched.
            /// </summary>
            ImmutableArray<CarsSkinModel> getPlayableCarList(
                string lastUsedCarUniqueId
            ) {
                var playableCars = world.carsSkinModels.a
                    .Where((model, idx) => model.isUnlocked.value || idx < world.binding.unlockedCarCount)
                    .ToArray();

                // If no car matches the id, the array is wrapped as it is. createByMove wraps the
                // same array, so playableCars must not be changed afterwards.
                return playableCars
                    .indexWhere(car => car.binding.uniqueIdentifier == lastUsedCarUniqueId)
                    .fold(ImmutableArrayUnsafe.createByMove(playableCars), idx => {
                        var lastPageIndex = indexToPage(playableCars.Length - 1);
                        var lastUsedCarPage = indexToPage(idx);
                        if (lastUsedCarPage != lastPageIndex) {
                            var lastUsedCar = playableCars[idx];
                            playableCars.removeAt(idx, lastUsedCar);
                        }

                        return ImmutableArrayUnsafe.createByMove(playableCars);
                    });
            }

            Option<int> carUniqueIdToIndex(string uniqueId)
                => cars.indexWhere(car => car.binding.uniqueIdentifier == uniqueId);

            /// <summary>
            /// Integer division: with itemsPerPage 3, index 7 maps to page 2.
            /// </summary>
            int indexToPage(int index) => index / itemsPerPage;

            /// <summary>
            /// A click on a button outside the current page only scrolls there; a second click,
            /// once the page is current, selects the car.
            /// </summary>
            void buttonClicked(int index) {
                if (turnOffControls.value) return;

                var pageIndex = indexToPage(index);

                if (pageIndex != carousel.page.value) {
                    carousel.setPageAnimated(pageIndex);
                }
                else {
                    carSelected(cars[index], pageInstantiator.buttons[index]._1);
                }
            }

            /// <summary>
            /// pointerUp releases the button's pressed scale before the selection is saved and
            /// pushed to _carClick.
            /// </summary>
            void carSelected(CarsSkinModel car, CarButton button) {
                button.uiDownScale.pointerUp();
                saveLastCar(car);
                _carClick.push(car);
            }

            void saveLastCar(CarsSkinModel model) =>
                lastUniqueId.value = model.binding.uniqueIdentifier;
        }

        /// <summary>
        /// Owns the pooled grids and buttons for the current pages; it fills a grid up to
        /// itemsPerPage buttons before borrowing the next one.
        /// </summary>
        class PageInstantiator {
            readonly int itemsPerPage;
            readonly GameObjectPool<GameObject> gridPool;
            readonly GameObjectPool<CarButton> buttonPool;
            readonly Transform gridParent;
            readonly Action<int> buttonClicked;
            readonly WorldCarUnlocksController carUnlocksData;
            readonly CarMaterialFactory carMaterialFactory;

            /// <summary>
            /// Number of buttons added since the last reset; it doubles as the next button's car
            /// index.
            /// </summary>
            int currentIndex;
            GameObject currentGrid;

            readonly List<CarouselGameObject> grids = new List<CarouselGameObject>();
            /// <summary>
            /// Indexed like Init.cars; each entry pairs a button with its click subscription, which
            /// resetState disposes.
            /// </summary>
            public readonly List<Tpl<CarButton, IDisposable>> buttons = new List<Tpl<CarButton, IDisposable>>();

            public PageInstantiator(int itemsPerPage,
                GameObjectPool<GameObject> gridPool, GameObjectPool<CarButton> buttonPool, Transform gridParent, Action<int> buttonClicked,
                WorldCarUnlocksController carUnlocksData,
                CarMaterialFactory carMaterialFactory
            ) {
                this.itemsPerPage = itemsPerPage;
                this.gridPool = gridPool;
                this.buttonPool = buttonPool;
                this.gridParent = gridParent;
                this.buttonClicked = buttonClicked;
                this.carUnlocksData = carUnlocksData;
                this.carMaterialFactory = carMaterialFactory;
            }

            /// <summary>
            /// Must run before pages are rebuilt: it disposes click subscriptions, hides sprites,
            /// and returns every button and grid to its pool.
            /// </summary>
            public void resetState() {
                currentIndex = 0;
                foreach (var bindingDisposableTpl in buttons) {
                    bindingDisposableTpl._2.Dispose();
                    bindingDisposableTpl._1.showCarSprite.value = false;
                    buttonPool.release(bindingDisposableTpl._1);
                }

                foreach (var grid in grids) gridPool.release(grid.gameObject);
                grids.Clear();
                buttons.Clear();
            }

            public CarButton addNewCar(CarsSkinModel car) {
                // A new grid starts at every multiple of itemsPerPage; with 3 per page, buttons 0,
                // 3 and 6 each open a new grid.
                if (currentIndex % itemsPerPage == 0) {
                    currentGrid = gridPool.borrow();
                    grids.Add(currentGrid);
                    currentGrid.transform.SetParent(gridParent, false);
                    currentGrid.SetActive(true);
                }

                var button = buttonPool.borrow();
                button.transform.localScale = carButtonSize(itemsPerPage);
                button.transform.SetParent(currentGrid.transform, false);
                // The index is copied so each click handler keeps its own value instead of reading
                // the changing field.
                var indexClosure = currentIndex;
                // The never-disposing tracker leaves cleanup to the IDisposable stored in buttons,
                // which resetState disposes.
                var clickSub = button.gameObject.uiClick().subscribe(NeverDisposeDisposableTracker.instance, _ => buttonClicked(indexClosure));

                button.setCarWithCurrentParts(car, carMaterialFactory);
                buttons.Add(t(button, (IDisposable) clickSub));

                currentIndex++;
                return button;
            }

            /// <summary>
            /// The unlock object is activated only when an unlockable car exists, and it is then
            /// added after all grids, so it is always the final page.
            /// </summary>
            public void getAllPagesForCarousel(Carousel carousel) {
                carousel.editElements(carouselObjects => {
                    carouselObjects.Clear();
                    var hasUnlockableCar = this.carUnlocksData.currentUnlockableCar.isSome;
                    var unlockableCarObj =
                        this.carUnlocksData.carUnlockBinding.backing.gameObject;
                    unlockableCarObj.SetActive(hasUnlockableCar);

                    carouselObjects.AddRange(grids);
                    if (hasUnlockableCar) {
                        carouselObjects.Add(unlockableCarObj);
                    }
                }, false);
            }
        }

        /// <summary>
        /// Pairs promotion car data with the transform that parents the promotion overlay; the
        /// unlock controller receives it as an option.
        /// </summary>
        public struct GreedyGameCarSelectData : IEquatable<GreedyGameCarSelectData> {
            public readonly GreedyGamePromotion.PromoCarData promoCarData;
            public readonly Transform promoOverlayParent;

            public GreedyGameCarSelectData(
                GreedyGamePromotion.PromoCarData promoCarData, Transform promoOverlayParent
            ) {
                this.promoCarData = promoCarData;
                this.promoOverlayParent = promoOverlayParent;
            }

            public override string ToString() =>
                $"{nameof(GreedyGameCarSelectData)}(promoCarData: {promoCarData}, promoOverlayParent: {promoOverlayParent})";

            /// <summary>
            /// Combines both fields with the multiplier 397. A null parent, including a destroyed
            /// Unity object, contributes 0.
            /// </summary>
            public override int GetHashCode() {
                unchecked {
                    int hashCode = 0;
                    hashCode = (hashCode * 397) ^ this.promoCarData.GetHashCode();
                    hashCode = (hashCode * 397) ^ (this.promoOverlayParent == null ? 0 : this.promoOverlayParent.GetHashCode());
                    return hashCode;
                }
            }

            /// <summary>
            /// object.Equals handles a null parent on either side without throwing.
            /// </summary>
            public bool Equals(GreedyGameCarSelectData other) =>
                this.promoCarData.Equals(other.promoCarData) &&
                object.Equals(this.promoOverlayParent, other.promoOverlayParent);

            /// <summary>
            /// A boxed value of another type, or null, is never equal.
            /// </summary>
            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is GreedyGameCarSelectData && Equals((GreedyGameCarSelectData) obj);
            }

            public static bool operator ==(GreedyGameCarSelectData left, GreedyGameCarSelectData right) => left.Equals(right);
            public static bool operator !=(GreedyGameCarSelectData left, GreedyGameCarSelectData right) => !left.Equals(right);
        }
    }
}
