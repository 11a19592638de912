// Stand-in for Unity's EventSystem: the scene's event system, known as EventSystem.current while
// it is enabled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
  public class EventSystem : UIBehaviour {
    static readonly List<EventSystem> systems = new List<EventSystem>();

    public static EventSystem current => systems.Count > 0 ? systems[0] : null;

    protected override void OnEnable() {
      base.OnEnable();
      systems.Add(this);
    }

    protected override void OnDisable() {
      systems.Remove(this);
      base.OnDisable();
    }
  }
}
