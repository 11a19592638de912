using System;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>The number in this field must lie between min and max.</summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class RangeValueAttribute : Attribute {
    public readonly float min, max;
    public RangeValueAttribute(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }
}
