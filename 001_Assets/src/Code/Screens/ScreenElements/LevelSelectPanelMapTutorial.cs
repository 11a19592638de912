/*
 * Shows a tutorial overlay on the level map. A tint object is activated, a hole is placed over a
 * chosen level button, and that button is moved under a separate parent until it is clicked. Init
 * pairs the serialized scene references with a stored completion flag. show performs the setup and
 * undoes it when the click completes, then marks the tutorial completed. The Opt class wraps the
 * panel as an optional serialized value.
 */
using System;
using JetBrains.Annotations;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Assets.Code.Screens.ScreenElements {
    using com.beltelor.LORVARELLib.Reactive;
    /**
     * This class supposed to display a hole around a given level button.
     */
    [Serializable]
    public class LevelSelectPanelMapTutorial {
        public class Init : IEquatable<Init> {
            private readonly LevelSelectPanelMapTutorial backing;
            public readonly PrefVal<bool> tutorialCompleted;

            public Init(LevelSelectPanelMapTutorial backing, PrefVal<bool> tutorialCompleted) {
                this.backing = backing;
                this.tutorialCompleted = tutorialCompleted;
            }

            /// <summary>
            /// Passing true on both reparentings keeps the button at the same on-screen position
            /// while it moves between parents.
            /// </summary>
            public void show(
                Transform levelButton, Transform levelButtonParent,
                IObservable<Unit> levelButtonClicked
            ) {
                backing.tint.SetActive(true);
                backing.holeTransform.position = levelButton.position;
                // The original parent is captured here so the click handler can return the button
                // to it.
                var currentParent = levelButtonParent;
                levelButton.SetParent(backing.buttonParent, true);
                // Cleanup runs when the future made from the click stream completes: the tint is
                // hidden, the button is returned to its parent and the flag is persisted.
                levelButtonClicked.toFuture().onComplete(_ => {
                    backing.tint.SetActive(false);
                    levelButton.SetParent(currentParent, true);
                    tutorialCompleted.value = true;
                });
            }

            public override string ToString() =>
                $"Init(backing: {backing}, tutorialCompleted: {tutorialCompleted})";

            public override int GetHashCode() {
                unchecked {
                    var hash = 0;
                    // Multiply-by-397 and XOR combine; a null member contributes 0.
                    hash = hash * 397 ^ (backing == null ? 0 : backing.GetHashCode());
                    hash = hash * 397 ^ ((object) tutorialCompleted == null ? 0 : tutorialCompleted.GetHashCode());
                    return hash;
                }
            }

            public bool Equals(Init other) =>
                backing.Equals(other.backing) && tutorialCompleted.Equals(other.tutorialCompleted);

            public override bool Equals(object obj) {
                if (obj == null) return false;
                if (ReferenceEquals(this, obj)) return true;
                return obj is Init && Equals((Init) obj);
            }

            /// <summary>
            /// Static object.Equals handles null and identical references before calling the
            /// virtual Equals(object), so comparing an Init with null does not throw here.
            /// </summary>
            public static bool operator ==(Init left, Init right) => Equals(left, right);
            public static bool operator !=(Init left, Init right) => !Equals(left, right);
        }

        [SerializeField, NotNull] private RectTransform _holeTransform;

        [SerializeField, NotNull] private RectTransform _buttonParent;

        [SerializeField, NotNull] private GameObject _tint;

        public RectTransform holeTransform => _holeTransform;
        public RectTransform buttonParent => _buttonParent;
        public GameObject tint => _tint;
    }

    [Serializable]
    public class LevelSelectPanelMapTutorialOpt : UnityOption<LevelSelectPanelMapTutorial> { }
}
