using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Configuration {
  public sealed class RateUsData {
    /// <summary>How long the game waits before it may ask the player to rate it.</summary>
    public readonly Duration delayTime;

    public RateUsData(Duration delayTime) {
      this.delayTime = delayTime;
    }

    public override string ToString() => $"{nameof(RateUsData)}({nameof(delayTime)}: {delayTime})";
  }
}
