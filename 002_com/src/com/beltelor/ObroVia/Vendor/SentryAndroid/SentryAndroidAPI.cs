/*
 * Declares an optional bridge to an Android error reporter that builds an error callback from
 * Sentry send data and exposes its DSN.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Logger.Reporting;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.ObroVia.Vendor.SentryAndroid {
  public static class SentryAndroidAPI {
    /// <summary>
    /// Starts as none, so callers must handle the empty case.
    /// </summary>
    public static readonly Option<IBridge> instance = F.none<IBridge>();
    
    public interface IBridge
    {
      ErrorReporter.OnError createOnError(SentryAPI.SendOnErrorData sendData);
      string dsn { get; }
    }
  }
}
