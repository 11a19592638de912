/*
 * Base for car selection screens that lay cars out on carousel pages and let left and right
 * controller triggers flip between them. Subclasses supply the carousel contents and update the
 * page count, and this base turns controller scrolling on or off to match.
 */
using Assets.Code.UI;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  public abstract class CarSelectScreenPaged : CarSelectScreenBase {
    [SerializeField, NotNull, UsedImplicitly] protected Carousel carousel;
    [SerializeField, NotNull, UsedImplicitly] ControllerScrolling controllerScrolling;

    public abstract class Init : CarSelectScreenBase.Init {
      readonly CarSelectScreenPaged backing;
      /// <summary>
      /// Reads the carousel through the scene component, so the scroll callback sees the same
      /// carousel the subclass fills.
      /// </summary>
      protected Carousel carousel => backing.carousel;

      /// <summary>
      /// Starts at one page. Subclasses must raise it for scrolling to turn on.
      /// </summary>
      protected readonly IRxRef<int> pageCount = RxRef.a(1);

      protected Init(
        CarSelectScreenPaged backing, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse,
        enums.ScreensEnum screenType = enums.ScreensEnum.CarSelect
      ) : base(backing, screenType) {
        this.backing = backing;

        var controllerScrollingInit = new ControllerScrolling.Init(
          backing.controllerScrolling, canvasCamera, mouse,
          (trigger, _) => {
            // Triggers that arrive during a page animation are dropped, so a turn can't start
            // before the previous one finishes.
            if (!carousel.isMoving) {
              if (trigger == InputController.Trigger.left) carousel.prevPage();
              else if (trigger == InputController.Trigger.right) carousel.nextPage();
            }
          }
        );

        // Scrolling is active only while the screen is enabled and there are at least two pages.
        // With a count of 1, triggers are ignored even on an enabled screen.
        enabled.zip(pageCount, (_enabled, count) => _enabled && count > 1)
               .subscribe(tracker, controllerScrollingInit.setEnabled);
        tracker.track(controllerScrollingInit);
      }
    }
  }
}
