// Stand-in for the GreedyGame SDK, the ad service that puts a sponsor's branding (logo, cars,
// billboards, a video) into the game for a campaign: no campaign is ever running.
using System;

namespace GreedyGame {
  public static class GreedyAgent {
    /// <summary>Asks for the running campaign; it answers at once that there is none.</summary>
    public static void Init(string gameId, Action<bool> onCampaignAvailable) => onCampaignAvailable(false);
  }
}
