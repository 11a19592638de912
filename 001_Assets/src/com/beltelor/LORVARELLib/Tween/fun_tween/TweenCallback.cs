/*
 * A zero-length timeline element that fires its action when a move crosses time 0, telling whether
 * the move went forwards.
 */
using System;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Calls its action when the time passes over it, in either direction.</summary>
  public sealed class TweenCallback : TweenTimelineElement {
    public struct Event {
      public readonly bool playingForwards;

      public Event(bool playingForwards) { this.playingForwards = playingForwards; }

      public override string ToString() => $"{nameof(TweenCallback)}.{nameof(Event)}({nameof(playingForwards)}: {playingForwards})";
    }

    readonly Act<Event> callback;

    public TweenCallback(Act<Event> callback) { this.callback = callback; }

    public float duration => 0;

    public void setRelativeTimePassed(float previousTimePassed, float timePassed, bool cycleCallback = true) {
      if (!cycleCallback) return;
      // A move that lands on 0 fires. A move that starts at exactly 0 does not: -1 to 0 fires
      // forwards, but 0 to 1 fires nothing.
      if (previousTimePassed < 0 && timePassed >= 0) callback(new Event(true));
      else if (previousTimePassed > 0 && timePassed <= 0) callback(new Event(false));
    }
  }
}
