namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Something that can be shown at any point of its time, from 0 to its duration.</summary>
  public interface TweenTimelineElement {
    float duration { get; }

    /// <summary>
    /// Shows the element as it is at timePassed, having been at previousTimePassed. Times outside
    /// 0..duration show the nearest end; an infinite previousTimePassed means the time comes from
    /// outside the element. Callbacks that the move passes fire only when cycleCallback is true.
    /// </summary>
    void setRelativeTimePassed(float previousTimePassed, float timePassed, bool cycleCallback = true);
  }
}
