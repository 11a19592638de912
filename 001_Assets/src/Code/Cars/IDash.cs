namespace Assets.Code.Cars {
  /// <summary>A car that can dash.</summary>
  public interface IDash {}
}
