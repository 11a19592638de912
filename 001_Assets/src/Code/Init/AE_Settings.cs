/*
 * Analytics event for switching the sound or music setting on or off, sent as Settings.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_Settings : IFirebaseEvent {
    readonly Type type;
    readonly bool enabled;

    public string eventName => "Settings";
    
    /// <summary>
    /// The key is the setting's enum name, so a sound toggle yields Sound = "On" or "Off"; each
    /// event holds just that one entry.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd(type.ToString(), (enabled ? "On" : "Off").firebaseParam());

    public enum Type {
      Sound, Music
    }

    public AE_Settings(Type type, bool enabled) {
      this.type = type;
      this.enabled = enabled;
    }
  }
}
