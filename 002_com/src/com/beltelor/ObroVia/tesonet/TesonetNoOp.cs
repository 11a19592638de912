/*
 * A do-nothing ITesonet shared through one instance; init only logs the client id when debug
 * logging is on.
 */
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.tesonet {
  public class TesonetNoOp : ITesonet {
    public static readonly ITesonet instance = new TesonetNoOp();
    private TesonetNoOp() { }

    public void init(string clientId) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(ITesonet)}#{nameof(init)}({nameof(clientId)}: {clientId})");
    }
  }
}
