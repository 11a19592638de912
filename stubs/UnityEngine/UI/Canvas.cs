// Stand-in for Unity's Canvas: where UI is drawn, in the order its sorting layer and order give.
namespace UnityEngine {
  [RequireComponent(typeof(RectTransform))]
  public sealed class Canvas : Behaviour {
    [SerializeField] int m_SortingOrder;
    [SerializeField] int m_SortingLayerID;
    [SerializeField] bool m_OverrideSorting;

    public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
    /// <summary>A nested canvas sorts by its own layer and order instead of its parent's.</summary>
    public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
  }
}
