namespace com.beltelor.ObroVia.Init {
  /// <summary>A config that the game needs while it loads, so loading waits for it.</summary>
  public interface IImmediateConfig {}
}
