namespace com.beltelor.ObroVia.tesonet {
  /// <summary>The Tesonet partner SDK, started with the game's client id.</summary>
  public interface ITesonet {
    void init(string clientId);
  }
}
