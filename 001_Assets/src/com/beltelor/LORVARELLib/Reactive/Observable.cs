/*
 * Push-based event streams: subscribe registers a callback and returns a subscription, which the
 * given tracker also receives wherever track is called. Subject keeps a list of callbacks and
 * calls each on push; Observable<A> wraps a subscribe function, and most operators build one that
 * subscribes to its source with the caller's tracker and forwards transformed events. flatMap,
 * share, toFuture and toRxVal instead subscribe upstream with NeverDisposeDisposableTracker, so
 * that link lasts until code unsubscribes it, or forever. Subject does not replay: events pushed
 * before a subscription exists are not delivered to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IObserver<in A> {
    void push(A value);
  }

  /// <summary>A stream of events. Subscribers hear the events pushed after they subscribe.</summary>
  public interface IObservable<out A> {
    ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent);
  }

  /// <summary>An observable built from its subscribe function.</summary>
  public class Observable<A> : IObservable<A> {
    /// <summary>Never emits.</summary>
    public static readonly IObservable<A> empty = new Observable<A>((tracker, _) => Subscription.empty);

    /// <summary>
    /// Null when the protected constructor is used, as Subject does; such subclasses override
    /// subscribe instead.
    /// </summary>
    readonly Fn<IDisposableTracker, Act<A>, ISubscription> _subscribe;

    protected Observable() {}
    public Observable(Fn<IDisposableTracker, Act<A>, ISubscription> subscribe) { _subscribe = subscribe; }

    public virtual ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) => _subscribe(tracker, onEvent);
  }

  /// <summary>An observable that you push events into.</summary>
  public class Subject<A> : Observable<A>, IObserver<A> {
    readonly List<Act<A>> observers = new List<Act<A>>();

    public int subscribers => observers.Count;

    public override ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      // Adding the same callback twice registers it twice; each unsubscribe removes one
      // occurrence.
      observers.Add(onEvent);
      var sub = new Subscription(() => observers.Remove(onEvent));
      tracker.track(sub);
      return sub;
    }

    public void push(A value) {
      // Iterates a copy so callbacks may subscribe or unsubscribe during push; a callback added
      // mid-push first hears the next value.
      foreach (var o in observers.ToArray()) o(value);
    }
  }

  public static class Observable {
    public static IObservable<A> a<A>(Fn<IDisposableTracker, Act<A>, ISubscription> subscribe) => new Observable<A>(subscribe);

    public static IObservable<A> empty<A>() => Observable<A>.empty;

    static IObservable<Unit> _everyFrame;

    /// <summary>Emits once a frame.</summary>
    public static IObservable<Unit> everyFrame {
      get {
        // One Subject is created on first read and fed from ASync.EveryFrame; every later read
        // returns that same instance.
        if (_everyFrame == null) {
          var subject = new Subject<Unit>();
          ASync.EveryFrame(() => {
            subject.push(F.unit);
            return true;
          });
          _everyFrame = subject;
        }
        return _everyFrame;
      }
    }
  }

  public static class ObservableOps {
    public static ISubscription subscribe<A>(this IObservable<A> o, GameObject tracker, Act<A> onEvent) =>
      o.subscribe(tracker.asDisposableTracker(), onEvent);

    public static ISubscription subscribe<A>(this IObservable<A> o, IDisposableTracker tracker, IObserver<A> observer) =>
      o.subscribe(tracker, observer.push);

    /// <summary>Hears the next event only.</summary>
    public static ISubscription subscribeForOneEvent<A>(this IObservable<A> o, IDisposableTracker tracker, Act<A> onEvent) {
      ISubscription sub = null;
      // If o calls back during subscribe, as RxRef does with its current value, sub is still null
      // inside the callback, so done records the event and the check after subscribe unsubscribes
      // once sub is assigned.
      var done = false;
      sub = o.subscribe(tracker, a => {
        if (done) return;
        done = true;
        sub?.unsubscribe();
        onEvent(a);
      });
      if (done) sub.unsubscribe();
      return sub;
    }

    public static IObservable<B> map<A, B>(this IObservable<A> o, Fn<A, B> mapper) =>
      Observable.a<B>((tracker, onEvent) => o.subscribe(tracker, a => onEvent(mapper(a))));

    public static IObservable<A> filter<A>(this IObservable<A> o, Fn<A, bool> predicate) =>
      Observable.a<A>((tracker, onEvent) => o.subscribe(tracker, a => { if (predicate(a)) onEvent(a); }));

    public static IObservable<B> collect<A, B>(this IObservable<A> o, Fn<A, Option<B>> collector) =>
      Observable.a<B>((tracker, onEvent) => o.subscribe(tracker, a => {
        // Option enumerates zero or one value, so None drops the event.
        foreach (var b in collector(a)) onEvent(b);
      }));

    public static IObservable<Unit> discardValue<A>(this IObservable<A> o) => o.map(_ => F.unit);

    /// <summary>Every event of the observables that each event maps to.</summary>
    public static IObservable<B> flatMap<A, B>(this IObservable<A> o, Fn<A, IObservable<B>> mapper) =>
      Observable.a<B>((tracker, onEvent) => {
        var inner = new DisposableTracker();
        // Each outer event adds another inner subscription and none is dropped, so every mapped
        // observable keeps feeding onEvent until the returned subscription disposes inner.
        var outer = o.subscribe(NeverDisposeDisposableTracker.instance, a => mapper(a).subscribe(inner, onEvent));
        var sub = new Subscription(() => {
          outer.unsubscribe();
          inner.Dispose();
        });
        tracker.track(sub);
        return sub;
      });

    /// <summary>
    /// Once both have had an event, the zipper's value of the last event of each, on every event of
    /// either.
    /// </summary>
    public static IObservable<C> zip<A, B, C>(this IObservable<A> o, IObservable<B> other, Fn<A, B, C> zipper) =>
      Observable.a<C>((tracker, onEvent) => {
        // Example: A pushes 1 and nothing is emitted; B pushes x, giving zipper(1, x); A pushes 2,
        // giving zipper(2, x).
        var lastA = F.none<A>();
        var lastB = F.none<B>();
        void emit() {
          foreach (var a in lastA) foreach (var b in lastB) onEvent(zipper(a, b));
        }
        return o.subscribe(tracker, a => { lastA = a.some(); emit(); })
          .join(other.subscribe(tracker, b => { lastB = b.some(); emit(); }));
      });

    /// <summary>The events of both.</summary>
    public static IObservable<A> join<A>(this IObservable<A> o, IObservable<A> other) =>
      Observable.a<A>((tracker, onEvent) => o.subscribe(tracker, onEvent).join(other.subscribe(tracker, onEvent)));

    public static IObservable<A> joinAll<A>(this IObservable<A> o, IEnumerable<IObservable<A>> others) =>
      new[] { o }.Concat(others).joinAll();

    public static IObservable<A> joinAll<A>(this IEnumerable<IObservable<A>> observables) {
      // The sequence is read once, here, so later changes to its source are not seen by
      // subscribers.
      var all = observables.ToArray();
      return Observable.a<A>((tracker, onEvent) => {
        var subs = all.Select(o => o.subscribe(tracker, onEvent)).ToArray();
        // The combined subscription is not passed to tracker; each source subscription was tracked
        // on its own.
        return new Subscription(() => { foreach (var s in subs) s.unsubscribe(); });
      });
    }

    /// <summary>The events of one subscription to it, made now, for all the subscribers.</summary>
    public static IObservable<A> share<A>(this IObservable<A> o) {
      // Subscribes now, before any subscriber, and never ends that subscription; events pushed
      // before someone subscribes to the result are lost.
      var shared = new Subject<A>();
      o.subscribe(NeverDisposeDisposableTracker.instance, shared.push);
      return shared;
    }

    /// <summary>Completes with the next event.</summary>
    public static Future<A> toFuture<A>(this IObservable<A> o) => Future<A>.async(p =>
      o.subscribeForOneEvent(NeverDisposeDisposableTracker.instance, a => p.tryComplete(a))
    );

    /// <summary>Completes with the n-th event from now (the first when n is 0 or 1).</summary>
    public static Future<A> toFuture<A>(this IObservable<A> o, int n) => Future<A>.async(p => {
      // Example: with n = 3 the events a, b, c complete the future with c; with 0 or 1 the first
      // event does, since count is already 1 then.
      var count = 0;
      ISubscription sub = null;
      sub = o.subscribe(NeverDisposeDisposableTracker.instance, a => {
        count++;
        if (count >= n && p.tryComplete(a)) sub?.unsubscribe();
      });
      // Covers completion during subscribe, when sub was still null inside the callback.
      if (p.future.isCompleted) sub.unsubscribe();
    });

    public static IRxVal<A> toRxVal<A>(this IObservable<A> o, A initial) => o.toRxVal(initial, a => a);

    /// <summary>Starts at initial and takes the mapped value of each event.</summary>
    public static IRxVal<B> toRxVal<A, B>(this IObservable<A> o, B initial, Fn<A, B> mapper) {
      // RxRef ignores a value equal to its current one, so repeated equal mapped values reach no
      // subscriber; the subscription to o is never ended.
      var rx = RxRef.a(initial);
      o.subscribe(NeverDisposeDisposableTracker.instance, a => rx.value = mapper(a));
      return rx;
    }
  }
}
