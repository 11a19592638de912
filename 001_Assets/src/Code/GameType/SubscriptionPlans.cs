using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>The subscriptions that the game offers on Google Play.</summary>
  public class SubscriptionPlans : ScriptableObject {
    [SerializeField, NotNull] SubscriptionPlan[] _plans = new SubscriptionPlan[0];

    public ImmutableArray<SubscriptionPlan> plans => _plans.ToImmutableArray();

    /// <summary>One subscription for each plan, keyed by its SKU.</summary>
    public IEnumerable<UnvalidatedIAP> all =>
      _plans.Select(plan => new UnvalidatedIAP(
        plan.androidSku,
        new SubscriptionIAP(
          new IAPListing { title = $"Subscription ({plan.googlePlayBillingPeriod})" },
          plan.price, plan.androidSku, plan.googlePlayBillingPeriod
        )
      ));

    /// <summary>Logs plans without a SKU and SKUs used by more than one plan.</summary>
    public void onValidate() {
      foreach (var plan in _plans.Where(p => string.IsNullOrWhiteSpace(p.androidSku)))
        Log.d.error($"{name}: a plan for {plan.price} has no SKU");
      foreach (var sku in _plans.GroupBy(p => p.androidSku).Where(g => g.Count() > 1).Select(g => g.Key))
        Log.d.error($"{name}: SKU '{sku}' is used by more than one plan");
    }
  }
}
