using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELLib.Functional {
  public static class FutureValueExts {
    /// <summary>A future that is already completed with the value.</summary>
    public static Future<A> successfulF<A>(this A a) => Future<A>.successful(a);
  }
}
