using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>An error message, with the object it is about when there is one.</summary>
  public struct ErrorMsg {
    public readonly string s;
    public readonly Option<UnityEngine.Object> context;

    public ErrorMsg(string s, UnityEngine.Object context = null) {
      this.s = s;
      this.context = F.opt(context);
    }

    public override string ToString() =>
      context.isSome ? $"{nameof(ErrorMsg)}({s}, context: {context.__unsafeGetValue})" : $"{nameof(ErrorMsg)}({s})";
  }
}
