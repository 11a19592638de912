/*
 * Defines analytics events and the forms each backend reads from them: a GAEvent, Firebase
 * parameters, Flurry parameters, or data for Crunchy. An event class implements one interface for
 * each backend it is sent to, and builds a fresh parameter dictionary on every call, so callers
 * can add keys without affecting later calls.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGAEvent {
    GAEvent toGA();
  }

  public interface IFlurryEvent {
    string eventName { get; }
    IDictionary<string, string> flurryParams();
  }

  public static class FlurryEvent {
    /// <summary>Flurry takes at most 10 parameters for an event.</summary>
    public const int MAX_PARAMS = 10;

    /// <summary>Keeps the keys in the order they are added.</summary>
    public static IDictionary<string, string> createEmptyParams() => new OrderedDictionary<string, string>();
  }

  /// <summary>An event that the maker's own analytics server, Crunchy, takes.</summary>
  public interface ICrunchyEvent {
    CrunchyData crunchy { get; }
  }

  /// <summary>
  /// eventType names the event, and data holds its fields as strings. The dictionary is stored as
  /// given, so later changes made by the caller show through.
  /// </summary>
  public sealed class CrunchyData {
    public readonly string eventType;
    public readonly IDictionary<string, string> data;

    public CrunchyData(string eventType, IDictionary<string, string> data) {
      this.eventType = eventType;
      this.data = data;
    }

    /// <summary>
    /// Prints only the number of fields, not their values.
    /// </summary>
    public override string ToString() => $"{nameof(CrunchyData)}({eventType}, {data.Count} fields)";
  }

  public class AE_ScreenView : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly string screenName;

    /// <summary>
    /// The same name goes to every backend. GA gets it as the category with the screen name as the
    /// label, while Firebase and Flurry get the screen name under screen_name.
    /// </summary>
    public string eventName => "screen_view";

    public AE_ScreenView(string screenName) { this.screenName = screenName; }

    public GAEvent toGA() => new GAEvent(eventName, label: screenName);

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("screen_name", screenName.firebaseParam());
      return ps;
    }

    public IDictionary<string, string> flurryParams() {
      var ps = FlurryEvent.createEmptyParams();
      ps.Add("screen_name", screenName);
      return ps;
    }

    public override string ToString() => $"{nameof(AE_ScreenView)}({screenName})";
  }

  /// <summary>Counts something that happened, told apart only by its kind.</summary>
  public class AE_Generic : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public enum Kind : byte { AdvancedNoGeocoding, AgeGatePassed, GDPRAccepted, GDPRDeclined }

    public readonly Kind kind;

    public string eventName => "generic";

    public AE_Generic(Kind kind) { this.kind = kind; }

    /// <summary>
    /// The kind's name becomes the GA action, and Firebase and Flurry get it under the kind key. In
    /// this way one event name covers all four kinds, which are told apart only by that value.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, kind.ToString());

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("kind", kind.ToString().firebaseParam());
      return ps;
    }

    public IDictionary<string, string> flurryParams() {
      var ps = FlurryEvent.createEmptyParams();
      ps.Add("kind", kind.ToString());
      return ps;
    }

    public override string ToString() => $"{nameof(AE_Generic)}({kind})";
  }

  /// <summary>An event about one level, named by the subclass and carrying the level's label.</summary>
  public abstract class AE_LevelEvent : IFirebaseEvent, IFlurryEvent {
    public readonly string levelLabel;

    /// <summary>
    /// Each subclass names its event. The base puts the level label under level in both parameter
    /// sets, so an override that calls the base and then adds keys still sends the level, and must
    /// stay within Flurry's limit of ten parameters.
    /// </summary>
    public abstract string eventName { get; }

    protected AE_LevelEvent(string levelLabel) { this.levelLabel = levelLabel; }

    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      ps.Add("level", levelLabel.firebaseParam());
      return ps;
    }

    public virtual IDictionary<string, string> flurryParams() {
      var ps = FlurryEvent.createEmptyParams();
      ps.Add("level", levelLabel);
      return ps;
    }

    /// <summary>
    /// GetType().Name gives the name of the concrete subclass, so a single ToString serves every
    /// level event.
    /// </summary>
    public override string ToString() => $"{GetType().Name}({levelLabel})";
  }
}
