/*
 * Builds a paged level-select panel. init clones a template grid once for every levelsPerScreen
 * levels, fills each grid with cloned level buttons, and hands the grids to a carousel as its
 * pages. Extra-level buttons go onto the last grid, then the templates are hidden and a refresh
 * runs. Previous and next controls and an optional pagination bar that counts from 1 drive the
 * carousel, and the bar follows the carousel's current page. Page spacing is recomputed from the
 * panel width whenever its rect changes.
 */
using System.Linq;
using Assets.Code.UI;
using Assets.modules.legacy_block_bar;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Components.dispose;
using Code.Screens.ScreenElements;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
    public class LevelSelectPanelGrid : LevelSelectPanelBase, IWorldBoundedScreenElement {
        /// <summary>
        /// Number of buttons per grid page; 25 levels at 12 per page make three pages holding 12,
        /// 12 and 1 buttons.
        /// </summary>
        [SerializeField] private int levelsPerScreen = 12;

        // Grid references
        [SerializeField] GameObject grid;
        [SerializeField] LevelButton button;
        [SerializeField, Group("Optional")] ExtraLevelButtonPrefabOption extraLevelButton = new ExtraLevelButtonPrefabOption();

        // Page selection
        [SerializeField, Group("Optional")] private GameObject prevPage;
        [SerializeField, Group("Optional")] private GameObject nextPage;
        [SerializeField, Group("Optional")] private BlockBarLegacy pagination;

        // Page transition
        [SerializeField] private Carousel carousel;
        [SerializeField] private int carouselOffset;
        [SerializeField] private int carouselMinDistance;

        // Helpers
        int totalPages => carousel.elementsCount;

        public void init(WorldModel world) {
            base.init(world);
            // Starting at zero makes the first level open a new grid; after that it counts down
            // the free slots left on the current grid.
            int leftToFill = 0;
            GameObject currentGrid = null;
            // Create a set of grids that will wrap around each other yo.
            carousel.editElements(grids => {
                foreach (var lvl in world.levels) {
                    if (leftToFill == 0) {
                        grids.Add(currentGrid = Instantiate(grid));
                        leftToFill = levelsPerScreen;
                    }
                    var instance = Instantiate(button);
                    // Each clone is activated on its own, apart from the template, which is
                    // deactivated below.
                    instance.gameObject.SetActive(true);
                    instance.levelText.text = lvl.name;
                    instance.transform.SetParent(currentGrid.transform, false);
                    leftToFill--;
                    instance.init(lvl);
                }
            });
            // The world's extra levels follow its levels, on the last page; made as the level
            // buttons are, so each wakes before the first refresh.
            foreach (var extraButton in extraLevelButton.value)
                foreach (var extraLevel in world.binding.extraLevels) {
                    // Extra buttons are parented to currentGrid, which after the loop above is the
                    // last page created.
                    var instance = Instantiate(extraButton.prefab);
                    instance.transform.SetParent(currentGrid.transform, false);
                    instance.create(instance, gameObject.asDisposableTracker(), refreshed, world.extraLevelsUnlocked, extraLevel, world.id)
                        .onClick.subscribe(gameObject, _ => world.pickExtraLevel(extraLevel));
                }
            // LevelButton is mutated to instances, the original one just
            // needs to be hidden.
            button.gameObject.SetActive(false);
            grid.gameObject.SetActive(false);

            // Runs only once every button exists, extra-level buttons included.
            refresh();

            if (prevPage)
                prevPage.uiClick().subscribe(gameObject, _ => carousel.prevPage());

            if (nextPage)
                nextPage.uiClick().subscribe(gameObject, _ => carousel.nextPage());
            if (pagination) {
                // The bar numbers pages from 1 while the carousel indexes from 0, so clicking 3
                // selects index 2; the subscription below maps back by adding 1.
                pagination.click.subscribe(gameObject, number => carousel.setPageAnimated(number - 1));
                // totalPages is the carousel's element count, so it only has a meaningful value
                // after editElements above has added the grids.
                pagination.maxActions = (uint)totalPages;
                carousel.page.subscribe(gameObject, index => pagination.activeActions = index + 1);
            }
        }

        protected override void OnRectTransformDimensionsChange() {
            var rectTransform = (RectTransform)transform;
            // Both spacings become half the panel width plus carouselOffset, floored at
            // carouselMinDistance: width 800, offset 100 and minimum 300 give max(300, 500) = 500.
            carousel.SpaceBetweenSelectedAndAdjacentPages =
                carousel.SpaceBetweenOtherPages =
                    Mathf.Max(carouselMinDistance, rectTransform.rect.width / 2 + carouselOffset);
        }
    }
}
