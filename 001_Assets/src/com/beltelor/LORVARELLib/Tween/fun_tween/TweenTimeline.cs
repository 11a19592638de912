using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Elements placed at points of one time line.</summary>
  public sealed class TweenTimeline : TweenTimelineElement {
    struct Effect {
      public readonly float startsAt;
      public readonly TweenTimelineElement element;

      public Effect(float startsAt, TweenTimelineElement element) {
        this.startsAt = startsAt;
        this.element = element;
      }

      public float endsAt => startsAt + element.duration;
    }

    /// <summary>By start time; elements starting together keep the order they were added in.</summary>
    readonly Effect[] effects;

    public float duration { get; }

    TweenTimeline(IEnumerable<Effect> effects) {
      this.effects = effects.OrderBy(e => e.startsAt).ToArray();
      duration = this.effects.Length == 0 ? 0 : this.effects.Max(e => e.endsAt);
    }

    /// <summary>
    /// Every element that the move touches is shown at its own time: in time order when moving
    /// forwards and in reverse when moving backwards, so where elements share a target the one at
    /// the current time is shown last.
    /// </summary>
    public void setRelativeTimePassed(float previousTimePassed, float timePassed, bool cycleCallback = true) {
      var forwards = timePassed >= previousTimePassed;
      var from = Math.Min(previousTimePassed, timePassed);
      var to = Math.Max(previousTimePassed, timePassed);
      for (var i = 0; i < effects.Length; i++) {
        var e = effects[forwards ? i : effects.Length - 1 - i];
        if (to < e.startsAt || from > e.endsAt) continue;
        e.element.setRelativeTimePassed(previousTimePassed - e.startsAt, timePassed - e.startsAt, cycleCallback);
      }
    }

    public override string ToString() => $"{nameof(TweenTimeline)}({nameof(duration)}: {duration}, elements: {effects.Length})";

    public static Builder builder() => Builder.create();

    /// <summary>All elements starting at 0.</summary>
    public static Builder parallel(params TweenTimelineElement[] elements) => parallel((IEnumerable<TweenTimelineElement>) elements);

    public static Builder parallel(IEnumerable<TweenTimelineElement> elements) {
      var b = Builder.create();
      foreach (var e in elements) b.insert(0, e);
      return b;
    }

    /// <summary>Each element starting when the one before it ends.</summary>
    public static Builder sequential(params TweenTimelineElement[] elements) => sequential((IEnumerable<TweenTimelineElement>) elements);

    public static Builder sequential(IEnumerable<TweenTimelineElement> elements) {
      var b = Builder.create();
      foreach (var e in elements) b.append(e);
      return b;
    }

    public sealed class Builder {
      readonly List<Effect> effects = new List<Effect>();

      /// <summary>Where the elements added so far end.</summary>
      public float totalDuration { get; private set; }

      Builder() {}

      public static Builder create() => new Builder();

      /// <summary>Places the element at this time; negative times are taken as 0.</summary>
      public Builder insert(float at, TweenTimelineElement element) {
        var effect = new Effect(Math.Max(0, at), element);
        effects.Add(effect);
        totalDuration = Math.Max(totalDuration, effect.endsAt);
        return this;
      }

      public Builder append(TweenTimelineElement element) => insert(totalDuration, element);

      /// <summary>Places the element this long after the end; a negative delay places it before the end.</summary>
      public Builder appendWithDelay(Duration delay, TweenTimelineElement element) =>
        insert(totalDuration + delay.seconds, element);

      public TweenTimeline build() => new TweenTimeline(effects);
    }
  }
}
