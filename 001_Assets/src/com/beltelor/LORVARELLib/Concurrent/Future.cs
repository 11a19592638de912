using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>A value that becomes known later, once.</summary>
  public sealed class Future<A> {
    Option<A> _value;
    List<Act<A>> listeners = new List<Act<A>>();

    internal Future() {}

    public Option<A> value => _value;
    public bool isCompleted => _value.isSome;

    public static Future<A> successful(A a) {
      var f = new Future<A>();
      f.tryComplete(a);
      return f;
    }

    /// <summary>A future that never completes.</summary>
    public static Future<A> unfulfilled => new Future<A>();

    public static Future<A> async(Act<Promise<A>> body) {
      var p = new Promise<A>(new Future<A>());
      body(p);
      return p.future;
    }

    public static Future<A> async(Act<Promise<A>, Future<A>> body) {
      var p = new Promise<A>(new Future<A>());
      body(p, p.future);
      return p.future;
    }

    public static Future<A> async(out Promise<A> promise) {
      promise = new Promise<A>(new Future<A>());
      return promise.future;
    }

    internal bool tryComplete(A a) {
      if (_value.isSome) return false;
      _value = a.some();
      var ls = listeners;
      listeners = null;
      foreach (var l in ls) l(a);
      return true;
    }

    /// <summary>Runs f with the value: now if it is known, else when it becomes known.</summary>
    public void onComplete(Act<A> f) {
      if (_value.isSome) f(_value.__unsafeGetValue);
      else listeners.Add(f);
    }

    /// <summary>As onComplete, but f is dropped if the subscription is unsubscribed first.</summary>
    public ISubscription onCompleteCancellable(Act<A> f) {
      if (_value.isSome) {
        f(_value.__unsafeGetValue);
        return Subscription.empty;
      }
      listeners.Add(f);
      return new Subscription(() => listeners?.Remove(f));
    }

    public Future<B> map<B>(Fn<A, B> mapper) => Future<B>.async(p => onComplete(a => p.complete(mapper(a))));

    public Future<B> flatMap<B>(Fn<A, Future<B>> mapper) =>
      Future<B>.async(p => onComplete(a => mapper(a).onComplete(b => p.complete(b))));

    public Future<C> zip<B, C>(Future<B> other, Fn<A, B, C> zipper) =>
      flatMap(a => other.map(b => zipper(a, b)));

    public Future<Tpl<A, B>> zip<B>(Future<B> other) => zip(other, F.t);

    /// <summary>None until completed, then Some of the value.</summary>
    public IRxVal<Option<A>> toRxVal() {
      var rx = RxRef.a(_value);
      onComplete(a => rx.value = a.some());
      return rx;
    }

    public override string ToString() => $"Future({(_value.isSome ? _value.__unsafeGetValue.ToString() : "not completed")})";
  }

  public sealed class Promise<A> {
    public readonly Future<A> future;

    internal Promise(Future<A> future) { this.future = future; }

    public void complete(A a) {
      if (!future.tryComplete(a)) throw new InvalidOperationException($"Promise was already completed with {future.value}, tried {a}");
    }

    /// <summary>Returns false if it was already completed.</summary>
    public bool tryComplete(A a) => future.tryComplete(a);
  }

  public static class Future {
    public static Future<A> successful<A>(A a) => Future<A>.successful(a);
    public static Future<A> unfulfilled<A>() => Future<A>.unfulfilled;
    public static Future<A> async<A>(out Promise<A> promise) => Future<A>.async(out promise);
    public static Future<A> async<A>(Act<Promise<A>> body) => Future<A>.async(body);

    /// <summary>Completes with value after this much game time.</summary>
    public static Future<A> delay<A>(Duration duration, A value) => Future<A>.async(p =>
      ASync.WithDelay(duration, () => p.tryComplete(value))
    );

    public static Future<A> delay<A>(Duration duration, Fn<A> value) => Future<A>.async(p =>
      ASync.WithDelay(duration, () => p.tryComplete(value()))
    );

    /// <summary>Completes as the future does when its value passes, else never.</summary>
    public static Future<A> filter<A>(this Future<A> future, Fn<A, bool> predicate) =>
      Future<A>.async(p => future.onComplete(a => { if (predicate(a)) p.complete(a); }));

    /// <summary>As onComplete; f is dropped once the tracker is disposed.</summary>
    public static void onCompleteCancellable<A>(this Future<A> future, IDisposableTracker tracker, Act<A> f) =>
      tracker.track(future.onCompleteCancellable(f));

    /// <summary>Completes when the coroutine ends.</summary>
    public static Future<Unit> fromCoroutine(IEnumerator coroutine) => ASync.toFuture(coroutine);

    /// <summary>The value of the first future to complete.</summary>
    public static Future<A> firstOf<A>(params Future<A>[] futures) => firstOf((IEnumerable<Future<A>>) futures);

    public static Future<A> firstOf<A>(IEnumerable<Future<A>> futures) => Future<A>.async(p => {
      foreach (var f in futures) f.onComplete(a => p.tryComplete(a));
    });

    /// <summary>The future's value, or onTimeout's if the future takes longer than timeout.</summary>
    public static Future<A> timeout2<A>(Future<A> future, Duration timeout, Fn<A> onTimeout) =>
      firstOf(future, delay(timeout, onTimeout));

    /// <summary>Right of the future's value, or Left of the timeout if it takes longer.</summary>
    public static Future<Either<Duration, A>> timeout<A>(this Future<A> future, Duration timeout) =>
      firstOf(future.map(Either<Duration, A>.Right), delay(timeout, Either<Duration, A>.Left(timeout)));

    /// <summary>A coroutine that ends when the future completes: <c>yield return future.coroutineWait();</c></summary>
    public static IEnumerator coroutineWait<A>(this Future<A> future) {
      while (!future.isCompleted) yield return null;
    }

    /// <summary>whileNotCompleted until the future completes, then the value of the rx it gave.</summary>
    public static IRxVal<A> toRxVal<A>(this Future<IRxVal<A>> future, A whileNotCompleted) =>
      RxVal.a(whileNotCompleted, r => future.onComplete(rx => rx.subscribe(NeverDisposeDisposableTracker.instance, a => r.value = a)));

    /// <summary>Runs onLeft or onRight with the value, once the future completes.</summary>
    public static void onComplete<A, B>(this Future<Either<A, B>> future, Act<A> onLeft, Act<B> onRight) =>
      future.onComplete(e => e.voidFold(onLeft, onRight));

    /// <summary>The value that the collector gives for the future's value; never completes when it gives None.</summary>
    public static Future<B> collect<A, B>(this Future<A> future, Fn<A, Option<B>> collector) => Future<B>.async(p =>
      future.onComplete(a => { foreach (var b in collector(a)) p.complete(b); })
    );

    /// <summary>The future inside; one that never completes for None.</summary>
    public static Future<A> extract<A>(this Option<Future<A>> opt) => opt.fold(Future<A>.unfulfilled, _ => _);

    public static Future<A> extract<A>(this Future<Option<A>> future) => Future<A>.async(p =>
      future.onComplete(opt => { foreach (var a in opt) p.complete(a); })
    );

    public static Future<A[]> sequence<A>(this IEnumerable<Future<A>> futures) {
      var all = futures.ToArray();
      return Future<A[]>.async(p => {
        var left = all.Length;
        if (left == 0) p.complete(new A[0]);
        foreach (var f in all) f.onComplete(_ => {
          if (--left == 0) p.complete(all.Select(x => x.value.__unsafeGetValue).ToArray());
        });
      });
    }
  }
}
