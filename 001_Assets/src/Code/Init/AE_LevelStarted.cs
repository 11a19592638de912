/*
 * Analytics event for a started level, holding the level label via its base class and convertible
 * to a Google Analytics event.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

// ReSharper disable CheckNamespace
namespace Assets.Code.Init {
  [PublicAPI]
  public class AE_LevelStarted : AE_LevelEvent, IConvertableToGAEvent {
    public override string eventName => "level_started";
    
    public AE_LevelStarted(string levelLabel) : base(levelLabel) {}

    /// <summary>
    /// Builds the GAEvent from this event's name, the fixed text "Started" and the level label.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, "Started", levelLabel);
  }
}
