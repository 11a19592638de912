// Stand-in for Unity's InputField: a text that the player types, shown by its text component, with
// a placeholder shown while it is empty. An input field made in Unity's editor comes with both as
// children, so one that has none gets them.
namespace UnityEngine.UI {
  public class InputField : Selectable {
    [SerializeField] protected Text m_TextComponent;
    [SerializeField] protected Graphic m_Placeholder;
    [SerializeField] protected string m_Text = "";

    public Text textComponent {
      get => m_TextComponent ? m_TextComponent : m_TextComponent = child("Text");
      set => m_TextComponent = value;
    }

    /// <summary>Shown while the text is empty.</summary>
    public Graphic placeholder {
      get => m_Placeholder ? m_Placeholder : m_Placeholder = child("Placeholder");
      set => m_Placeholder = value;
    }

    public string text {
      get => m_Text;
      set {
        m_Text = value ?? "";
        textComponent.text = m_Text;
        placeholder.enabled = m_Text.Length == 0;
      }
    }

    Text child(string name) {
      var go = new GameObject(name, typeof(RectTransform));
      go.transform.SetParent(transform, false);
      return go.AddComponent<Text>();
    }
  }
}
