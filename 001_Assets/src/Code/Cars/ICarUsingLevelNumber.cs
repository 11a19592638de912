namespace Assets.Code.Cars {
  /// <summary>A car whose behaviour depends on the number of the level it drives.</summary>
  public interface ICarUsingLevelNumber {}
}
