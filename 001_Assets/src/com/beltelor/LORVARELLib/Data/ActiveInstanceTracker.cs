using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>
  /// The instances of a component that are enabled now; the component reports itself from its
  /// OnEnable and OnDisable.
  /// </summary>
  public class ActiveInstanceTracker<A> {
    readonly HashSet<A> _active = new HashSet<A>();

    public IReadOnlyCollection<A> active => _active;

    public void onEnable(A a) => _active.Add(a);
    public void onDisable(A a) => _active.Remove(a);
  }
}
