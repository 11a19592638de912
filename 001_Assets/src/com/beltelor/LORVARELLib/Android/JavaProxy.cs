using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Android {
  /// <summary>
  /// A C# object that Java calls through the named Java interface. Each call from Java is logged
  /// when debug logging is on, then runs the proxy's method of that name.
  /// </summary>
  public class JavaProxy : AndroidJavaProxy {
    public JavaProxy(string javaInterface) : base(javaInterface) {}

    public override AndroidJavaObject Invoke(string methodName, object[] args) {
      if (Log.d.isDebug()) Log.d.debug($"{GetType().Name} #{methodName}({string.Join(", ", args ?? new object[0])})");
      return base.Invoke(methodName, args);
    }
  }
}
