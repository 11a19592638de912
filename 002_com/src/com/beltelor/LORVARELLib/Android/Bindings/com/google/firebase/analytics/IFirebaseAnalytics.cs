/*
 * Declares the calls an analytics binding must offer: logging events, setting the minimum session
 * length and timeout, and setting the user id.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Android.Binding;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Debugging;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics {
  public interface IFirebaseAnalytics {
    void logEvent(FirebaseEvent data);
    
    /// <summary>
    /// Both session setters take the same Duration type and differ only in which session limit they
    /// set.
    /// </summary>
    void setMinimumSessionDuration(Duration duration);
    void setSessionTimeoutDuration(Duration duration);
    
    void setUserId(FirebaseUserId id);
  }
}
