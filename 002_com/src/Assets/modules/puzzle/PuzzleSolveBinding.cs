using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.puzzle {
  /// <summary>
  /// A puzzle laid out as pieces and the slots of its grid: a tapped piece, then a tapped slot,
  /// places the piece when the slot is its own, else the piece stays where it was. All pieces
  /// placed solve the puzzle; retry takes them all back.
  /// </summary>
  public class PuzzleSolveBinding : MonoBehaviour {
    public enum PartState : byte { NotPlaced, Placed }

    [Serializable]
    class Part {
      [SerializeField] Point2D _point;
      [SerializeField, NotNull] UIClickForwarder _piece, _slot;
      [SerializeField, NotNull] RawImage _image;

      public Point2D point => _point;
      public UIClickForwarder piece => _piece;
      public UIClickForwarder slot => _slot;
      public RawImage image => _image;
    }

    [SerializeField, NotNull, NonEmpty] Part[] _parts;
    [SerializeField, NotNull] UIClickForwarder _retryButton;

    public class Init : IDisposable {
      readonly DisposableTracker tracker = new DisposableTracker();
      public readonly IRxVal<bool> puzzleCompletionRx;
      public readonly UIClickForwarder retryButton;
      Option<Part> selected = F.none<Part>();

      /// <param name="states">Where each piece is, when the puzzle goes on from before.</param>
      public Init(
        PuzzleSolveBinding backing, PuzzleBox puzzleBox, Option<Dictionary<Point2D, IRxRef<PartState>>> states
      ) {
        retryButton = backing._retryButton;
        var partStates = states.getOrElse(() =>
          backing._parts.ToDictionary(part => part.point, _ => (IRxRef<PartState>) RxRef.a(PartState.NotPlaced))
        );
        foreach (var part in backing._parts) {
          var state = partStates[part.point];
          var start = part.piece.transform.position;
          part.image.texture = puzzleBox.texture;
          state.subscribe(tracker, s =>
            part.piece.transform.position = s == PartState.Placed ? part.slot.transform.position : start
          );
          part.piece.onClick.subscribe(tracker, _ => {
            if (state.value == PartState.NotPlaced) selected = part.some();
          });
          part.slot.onClick.subscribe(tracker, _ => {
            foreach (var piece in selected)
              if (piece.point.Equals(part.point)) partStates[piece.point].value = PartState.Placed;
            selected = F.none<Part>();
          });
        }
        puzzleCompletionRx = partStates.Values.Aggregate(
          RxVal.cached(true), (all, s) => all.zip(s, (a, b) => a && b == PartState.Placed)
        );
        retryButton.onClick.subscribe(tracker, _ => {
          foreach (var s in partStates.Values) s.value = PartState.NotPlaced;
        });
      }

      public void Dispose() => tracker.Dispose();
    }
  }
}
