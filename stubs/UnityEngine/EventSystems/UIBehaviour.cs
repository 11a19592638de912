// Stand-in for Unity's UIBehaviour: the base of the UI components, with Unity's overridable message
// methods.
namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    // Unity's UIBehaviour declares these hooks empty so that UI components can override them.
    protected virtual void Awake() {}
    protected virtual void OnEnable() {}
    protected virtual void Start() {}
    protected virtual void OnDisable() {}
    protected virtual void OnDestroy() {}
    protected virtual void OnRectTransformDimensionsChange() {}

    public virtual bool IsActive() => isActiveAndEnabled;
    public bool IsDestroyed() => this == null;
  }
}
