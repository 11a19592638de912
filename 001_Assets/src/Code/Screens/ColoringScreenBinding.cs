/*
 * Runs a coloring mini game in which the player picks a color from clickable swatches and clicks
 * shapes to paint them. The MonoBehaviour forwards Unity's Update to a plain event, which the
 * nested Init hooks in its constructor to turn left clicks into 2D physics hits on Colorable
 * parents. A reactive value holds the last clicked swatch color, starting with the first swatch,
 * and onEnter binds it to a preview that is either a Renderer or a UI Graphic. disable unhooks
 * both and reports completion.
 */
using System;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using Assets.modules.code_events.Events;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AdvancedInspector;

namespace Assets.Code.Screens {
    public class ColoringScreenBinding : ScreenBehaviour, IMB_Update {
        [SerializeField, NotNull, NonEmpty] 
        ClickableColor[] clickableColors;
        /// <summary>
        /// Preview of the current color; it holds either a Renderer or a Graphic.
        /// </summary>
        [SerializeField, NotNull] UnityEitherRenderers pickedColor;
        [SerializeField, NotNull] Camera camera;

        /// <summary>
        /// Null while nothing is subscribed, which is why Update uses a null-conditional call.
        /// </summary>
        event Action onUpdate;

        /// <summary>
        /// Concrete subclass of the generic either type so the field can be serialized by Unity.
        /// </summary>
        [Serializable]
        public class UnityEitherRenderers : UnityEither<Renderer, Graphic> {
            public UnityEitherRenderers() {}
            public UnityEitherRenderers(Either<Renderer, Graphic> either) : base(either) {}
        }

        public void Update() => onUpdate?.Invoke();
        
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onColorSelected = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onColorPainted = CodeEvent.empty;
        
// *************************************************************************************************
// Stuff below the line is auto generated from `liberty generate-screen-init-code` command.
// Do not manually edit code below, as it will be replaced the next time command is run.
// *************************************************************************************************

        public class Init : MiniGame {
            readonly ColoringScreenBinding backing;
            public override Option<IScreenAssociatedScene> associatedScene { get; }
            readonly IRxVal<Color> lastPickedColor;
            ISubscription changingColorSub;
            public override bool useBackground => false;
            public override Option<IScreenWithCoinsView> asScreenWithCoinsView => None._;
            protected override string minigamePrefKey => "Coloring";

            public Init(ColoringScreenBinding backing, RuntimeSceneRef sceneRef, LORVARELAnalytics analytics) 
                : base(ScreensEnum.MiniGameColoring, analytics) { 
                this.backing = backing;
                associatedScene = F.some((IScreenAssociatedScene) new ScreenAssociatedScene(sceneRef));
                // Merges the click streams of all swatches so the most recent click wins; the
                // starting value reads index 0, so at least one swatch is required.
                lastPickedColor = backing.clickableColors
                    .map(color => color.colorClicked)
                    .joinAll()
                    .toRxVal(backing.clickableColors[0].color);
                // Hooked here rather than in onEnter, so clicks paint from construction onward;
                // disable removes it.
                backing.onUpdate += onUpdate;
            }

            void onUpdate() {
                if (Input.GetMouseButtonDown(0)) {
                    // Z is set to the camera's distance from the z = 0 plane, e.g. a camera at z =
                    // -10 gives 10, so the point lands at world z = 0.
                    var worldPoint = backing.camera.ScreenToWorldPoint(Input.mousePosition.withZ(-backing.camera.transform.position.z));
                    // Loops over zero or one result: the collider under the point, then the
                    // nearest Colorable up its hierarchy; a miss paints nothing and fires no
                    // event.
                    foreach (var colorable in Physics2D.OverlapPoint(worldPoint).opt().flatMap(col => col.gameObject.GetComponentInParent<Colorable>().opt())) {
                        backing.onColorPainted.invoke();
                        colorable.setColor(lastPickedColor.value);
                    }
                }
            }

            public override void onEnter() {
                base.onEnter();
                reportStart(null);
                // Stored so disable can unsubscribe it.
                changingColorSub = lastPickedColor.subscribe(
                    backing.gameObject, 
                    color => {
                        backing.onColorSelected.invoke();
                        // Uses the material color for a Renderer or the color property for a
                        // Graphic.
                        backing.pickedColor.value.voidFold(
                            renderer => renderer.material.color = color,
                            graphic => graphic.color = color
                        );
                    }
                );
            }

            /// <summary>
            /// Reverses the hook and the subscription made earlier before reporting completion and
            /// running base cleanup.
            /// </summary>
            public override void disable() {
                backing.onUpdate -= onUpdate;
                changingColorSub.unsubscribe();
                reportCompletion(null);

                base.disable();
            }

            public override GameObject gameObject => backing.gameObject;
        }
    }
}
