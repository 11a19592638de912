using System.Collections.Generic;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>How a screen treats the offerwall of each network named in it.</summary>
  public sealed class ShowOfferwallScreenOpts {
    public enum BanMode : byte {
      /// <summary>The network's own SDK shows its offerwall, so the framework does not.</summary>
      SDKHandled
    }

    public readonly Dictionary<AdNetwork, BanMode> banned;

    public ShowOfferwallScreenOpts(Dictionary<AdNetwork, BanMode> banned) {
      this.banned = banned;
    }

    public override string ToString() => $"{nameof(ShowOfferwallScreenOpts)}([{string.Join(", ", banned)}])";
  }
}
