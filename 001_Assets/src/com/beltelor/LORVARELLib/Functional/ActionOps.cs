using System;

namespace com.beltelor.LORVARELLib.Functional {
  public static class ActionOps {
    /// <summary>An action that takes a value and ignores it, to run act where a value is handed over.</summary>
    public static Act<A> acti<A>(Act act) => _ => act();
  }
}
