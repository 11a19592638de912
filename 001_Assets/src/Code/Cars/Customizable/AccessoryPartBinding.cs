namespace Assets.Code.Cars.Customizable {
  /// <summary>A part added on a car's body.</summary>
  public class AccessoryPartBinding : CarPartBinding {}
}
