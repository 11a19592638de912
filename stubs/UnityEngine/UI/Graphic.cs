// Stand-in for Unity's Graphic and MaskableGraphic: the base of the UI components that draw
// something (images, texts), with their colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    static Material defaultUI;

    /// <summary>The material that graphics without one of their own are drawn with.</summary>
    public static Material defaultGraphicMaterial =>
      defaultUI ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };

    [SerializeField] Color m_Color = Color.white;

    public virtual Color color { get => m_Color; set => m_Color = value; }
  }

  public abstract class MaskableGraphic : Graphic {}
}
