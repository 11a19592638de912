// Stand-in for Unity's UnityEvent and UnityAction: listeners added from code, invoked in the order
// they were added. Listeners set in the inspector (persistent calls) come from scenes, which are
// not written, so there are none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  [Serializable]
  public abstract class UnityEventBase {
    // Listeners added at run time are not serialized: Instantiate does not copy them, as in Unity.
    [NonSerialized] List<Delegate> _calls;
    List<Delegate> calls => _calls ??= new List<Delegate>();

    protected void addCall(Delegate call) => calls.Add(call);
    protected void removeCall(Delegate call) => calls.RemoveAll(c => c.Equals(call));

    public void RemoveAllListeners() => calls.Clear();

    /// <summary>The listeners at the start of an Invoke: those added during it wait for the next one.</summary>
    protected Delegate[] snapshot() => calls.ToArray();
  }

  [Serializable]
  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) => addCall(call);
    public void RemoveListener(UnityAction call) => removeCall(call);

    public void Invoke() {
      foreach (UnityAction call in snapshot()) call();
    }
  }

  [Serializable]
  public class UnityEvent<T0> : UnityEventBase {
    public void AddListener(UnityAction<T0> call) => addCall(call);
    public void RemoveListener(UnityAction<T0> call) => removeCall(call);

    public void Invoke(T0 arg0) {
      foreach (UnityAction<T0> call in snapshot()) call(arg0);
    }
  }
}
