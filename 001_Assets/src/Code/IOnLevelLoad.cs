namespace Assets.Code {
  /// <summary>A part of a level that sets itself up once its level is loaded.</summary>
  public interface IOnLevelLoad {
    void run();
  }
}
