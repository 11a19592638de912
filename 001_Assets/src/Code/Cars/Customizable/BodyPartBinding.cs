namespace Assets.Code.Cars.Customizable {
  /// <summary>A car's body.</summary>
  public class BodyPartBinding : CarPartBinding {}
}
