namespace Assets.Code {
  /// <summary>A part of a level that acts when the car is revived.</summary>
  public interface IOnCarRevive {
    void onRevive();
  }
}
