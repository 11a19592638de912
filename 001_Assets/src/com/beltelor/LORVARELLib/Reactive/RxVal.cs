using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  /// <summary>
  /// A value that changes over time. Subscribers hear the current value at once and then every
  /// change; setting an equal value is no change.
  /// </summary>
  public interface IRxVal<out A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  public class RxRef<A> : IRxRef<A> {
    readonly Subject<A> changes = new Subject<A>();
    A _value;

    public RxRef(A value) { _value = value; }

    public virtual A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        onChange(value);
        changes.push(value);
      }
    }

    protected virtual void onChange(A newValue) {}

    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = changes.subscribe(tracker, onEvent);
      onEvent(_value);
      return sub;
    }

    public override string ToString() => $"RxRef({_value})";
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) => new RxRef<A>(value);
  }

  public static class RxVal {
    /// <summary>A value that never changes.</summary>
    public static IRxVal<A> cached<A>(A value) => new RxRef<A>(value);

    /// <summary>Kept up to date from its sources by the given subscribe function.</summary>
    public static IRxVal<A> a<A>(A initial, Act<IRxRef<A>> subscribeToSources) {
      var rx = new RxRef<A>(initial);
      subscribeToSources(rx);
      return rx;
    }
  }

  public static class RxValOps {
    static readonly IDisposableTracker never = NeverDisposeDisposableTracker.instance;

    /// <summary>A value that never changes.</summary>
    public static IRxVal<A> constRx<A>(this A a) => RxVal.cached(a);

    /// <summary>Maps the value inside the option.</summary>
    public static IRxVal<Option<B>> mapT<A, B>(this IRxVal<Option<A>> rx, Fn<A, B> mapper) => rx.map(opt => opt.map(mapper));

    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> mapper) =>
      RxVal.a(mapper(rx.value), r => rx.subscribe(never, a => r.value = mapper(a)));

    public static IRxVal<C> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, C> zipper) =>
      RxVal.a(zipper(a.value, b.value), r => {
        a.subscribe(never, _ => r.value = zipper(a.value, b.value));
        b.subscribe(never, _ => r.value = zipper(a.value, b.value));
      });

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> a, IRxVal<B> b) => a.zip(b, F.t);

    public static IRxVal<D> zip<A, B, C, D>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, Fn<A, B, C, D> zipper) =>
      RxVal.a(zipper(a.value, b.value, c.value), r => {
        void update() => r.value = zipper(a.value, b.value, c.value);
        a.subscribe(never, _ => update());
        b.subscribe(never, _ => update());
        c.subscribe(never, _ => update());
      });

    /// <summary>Follows the value that the current value maps to.</summary>
    public static IRxVal<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IRxVal<B>> mapper) =>
      RxVal.a(mapper(rx.value).value, r => {
        ISubscription inner = Subscription.empty;
        rx.subscribe(never, a => {
          inner.unsubscribe();
          inner = mapper(a).subscribe(never, b => r.value = b);
        });
      });

    /// <summary>The events of the observable that the current value maps to; a new value drops the old one.</summary>
    public static IObservable<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IObservable<B>> mapper) =>
      Observable.a<B>((tracker, onEvent) => {
        ISubscription inner = Subscription.empty;
        var outer = rx.subscribe(never, a => {
          inner.unsubscribe();
          inner = mapper(a).subscribe(never, onEvent);
        });
        var sub = new Subscription(() => {
          outer.unsubscribe();
          inner.unsubscribe();
        });
        tracker.track(sub);
        return sub;
      });

    /// <summary>True while any of them is true.</summary>
    public static IRxVal<bool> anyOf(params IRxVal<bool>[] vals) => anyOf((IEnumerable<IRxVal<bool>>) vals);

    public static IRxVal<bool> anyOf(IEnumerable<IRxVal<bool>> vals) {
      var all = vals.ToArray();
      return RxVal.a(all.Any(v => v.value), r => {
        foreach (var v in all) v.subscribe(never, _ => r.value = all.Any(x => x.value));
      });
    }

    /// <summary>True while any of them holds searchFor: with false, while any of them is false.</summary>
    public static IRxVal<bool> anyOf(IEnumerable<IRxVal<bool>> vals, bool searchFor) =>
      searchFor ? anyOf(vals) : anyOf(vals.Select(v => v.map(b => !b)));

    /// <summary>(previous, new) on every change after subscribing.</summary>
    public static IObservable<Tpl<A, A>> changes<A>(this IRxVal<A> rx) => rx.changes((_, __) => true);

    public static IObservable<Tpl<A, A>> changes<A>(this IRxVal<A> rx, Fn<A, A, bool> predicate) =>
      Observable.a<Tpl<A, A>>((tracker, onEvent) => {
        var first = true;
        var previous = default(A);
        return rx.subscribe(tracker, a => {
          if (first) first = false;
          else if (predicate(previous, a)) onEvent(F.t(previous, a));
          previous = a;
        });
      });

    /// <summary>(previous, new) for the current value (previous is None) and every change.</summary>
    public static IObservable<Tpl<Option<A>, A>> changesOpt<A>(this IRxVal<A> rx) =>
      Observable.a<Tpl<Option<A>, A>>((tracker, onEvent) => {
        var previous = F.none<A>();
        return rx.subscribe(tracker, a => {
          var p = previous;
          previous = a.some();
          onEvent(F.t(p, a));
        });
      });
  }
}
