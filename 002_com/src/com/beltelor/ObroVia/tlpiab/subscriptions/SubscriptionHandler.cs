using System.Collections.Immutable;
using Assets.Code.GameType;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab.subscriptions {
  /// <summary>A subscription that the player can have across the maker's games.</summary>
  public interface ISubscriptionHandler {
    /// <summary>True while the player's subscription is paid.</summary>
    IRxVal<bool> subscriptionActive { get; }
  }

  public static class SubscriptionHandler {
    /// <summary>Makes the handler of the named subscription from the billing and the game's plans.</summary>
    public delegate ISubscriptionHandler Factory(
      ITLPIAB iab, string subscriptionName, ImmutableArray<SubscriptionPlan> plans, LORVARELAnalytics analytics
    );

    /// <summary>The handler's part, when the build has it; this build does not.</summary>
    public static readonly Option<Factory> factory = F.none<Factory>();
  }
}
