using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Reactive;
using InControl;

namespace com.beltelor.ObroVia.Components.Controller {
  /// <summary>The game controller's actions, for TVs and devices that are played with one.</summary>
  public static class InputController {
    /// <summary>
    /// The buttons that move through what a screen shows, back or forth. Paged screens call them
    /// left and right.
    /// </summary>
    public enum Trigger : byte { Previous, Next, left = Previous, right = Next }

    public static readonly ImmutableArray<Trigger> triggersList = ImmutableArray.Create(Trigger.Previous, Trigger.Next);

    public static readonly PlayerActions playerActions = new PlayerActions();

    public sealed class PlayerActions : PlayerActionSet {
      public readonly PlayerAction left, right, x, reset, previous, next;

      public PlayerActions() {
        left = CreatePlayerAction("Left");
        right = CreatePlayerAction("Right");
        x = CreatePlayerAction("X");
        reset = CreatePlayerAction("Reset");
        previous = CreatePlayerAction("Previous");
        next = CreatePlayerAction("Next");
      }

      public PlayerAction forTrigger(Trigger trigger) => trigger == Trigger.Previous ? previous : next;
    }

    /// <summary>Each of the triggers, on the frame that its button is pressed.</summary>
    public static IObservable<Trigger> track(IEnumerable<Trigger> triggers) {
      var tracked = triggers.Distinct().ToImmutableArray();
      return Observable.a<Trigger>((tracker, onEvent) =>
        Observable.everyFrame.subscribe(tracker, _ => {
          foreach (var trigger in tracked)
            if (playerActions.forTrigger(trigger).WasPressed) onEvent(trigger);
        })
      );
    }
  }
}
