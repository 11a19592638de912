/*
 * Specializes controller scrolling to send a synthetic scroll event to a chosen GameObject. Its
 * Init passes defaultAction as the callback, which builds the event from the trigger and amount
 * and, when a CustomScrollRect is given, clamps that rect around the event.
 */
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.UI {
    public class ControllerScrollingGameObject : ControllerScrolling {
        public enum ScrollingDirection : byte {
            LEFT_RIGHT, TOP_DOWN
        }
        
        [SerializeField] private GameObject objectToScroll;
        [SerializeField] private ScrollingDirection scrollingDirection = ScrollingDirection.LEFT_RIGHT;

        public class Init : ControllerScrolling.Init {
            public Init(
                ControllerScrollingGameObject backing, 
                Camera canvasCamera, IRxVal<ScreenPosition> mouse,
                Option<CustomScrollRect> customScrollRect
            ) : base(backing, canvasCamera, mouse, backing.defaultAction(customScrollRect)) {}
        }

        public OnTrigger defaultAction(Option<CustomScrollRect> customScrollRect) => (trigger, amount) => {
            // Previous scrolls negatively: Previous with amount 50 gives -50, while Next gives 50.
            var signedAmount = amount * (trigger == InputController.Trigger.Previous ? -1 : 1);
            
            var pointerEventData = new PointerEventData(EventSystem.current) {
                scrollDelta = scrollingDirection == ScrollingDirection.LEFT_RIGHT ? 
                    new Vector2(0, signedAmount) : 
                    new Vector2(signedAmount, 0)
            };

            // Each foreach runs once when the option holds a rect and never when it is empty, so
            // this default is never written back.
            var customScrollRectMovementType = CustomScrollRect.MovementType.Elastic;

            foreach (var scrollRect in customScrollRect) {
                customScrollRectMovementType = scrollRect.movementType;
                scrollRect.movementType = CustomScrollRect.MovementType.Clamped;
            }

            // The rect stays Clamped during the event so this scroll stops at its bounds. Its
            // earlier movement type is restored afterwards.
            ExecuteEvents.Execute(objectToScroll, pointerEventData, ExecuteEvents.scrollHandler);

            foreach (var scrollRect in customScrollRect) {
                scrollRect.movementType = customScrollRectMovementType;
            }
        };
    }
}
