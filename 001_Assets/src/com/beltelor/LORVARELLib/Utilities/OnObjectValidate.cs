using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>An object that checks its own serialized data and says what is wrong with it.</summary>
  public interface OnObjectValidate {
    IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent);
  }

  public struct ErrorMsg {
    public readonly string s;
    public ErrorMsg(string s) { this.s = s; }
    public override string ToString() => $"{nameof(ErrorMsg)}({s})";
  }
}
