using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>An object that checks its own serialized data and says what is wrong with it.</summary>
  public interface OnObjectValidate {
    IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent);
  }
}
