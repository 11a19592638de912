namespace Assets.Code.Cars.Customizable {
  /// <summary>The wheels of one side of a car.</summary>
  public class WheelPartBinding : CarPartBinding {}
}
