// Stand-in for Unity's Text: a UI label.
namespace UnityEngine.UI {
  public class Text : MaskableGraphic {
    [SerializeField, TextArea(3, 10)] protected string m_Text = "";

    /// <summary>The label's text; null becomes "".</summary>
    public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
  }
}
