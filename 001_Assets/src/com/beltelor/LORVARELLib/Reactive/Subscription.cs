/*
 * Wraps an action to run once when a subscription ends, so ending it again does nothing and
 * returns false. join makes one subscription that ends two others.
 */
using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription : IDisposable {
    bool isSubscribed { get; }
    /// <summary>Returns false if it was already unsubscribed.</summary>
    bool unsubscribe();
  }

  public sealed class Subscription : ISubscription {
    public static readonly ISubscription empty = new Subscription(() => {});

    Act onUnsubscribe;

    public Subscription(Act onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public bool isSubscribed => onUnsubscribe != null;

    public bool unsubscribe() {
      var a = onUnsubscribe;
      if (a == null) return false;
      // Cleared before the action runs, so an unsubscribe call made from inside the action returns
      // false instead of running it again.
      onUnsubscribe = null;
      a();
      return true;
    }

    public void Dispose() => unsubscribe();
  }

  public static class ISubscriptionExts {
    public static ISubscription join(this ISubscription a, ISubscription b) =>
      new Subscription(() => {
        a.unsubscribe();
        b.unsubscribe();
      });
  }
}
