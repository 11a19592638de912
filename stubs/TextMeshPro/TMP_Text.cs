// Stand-in for TextMeshPro's UI text (TMP_Text, TextMeshProUGUI): a label, as Unity's Text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
  public abstract class TMP_Text : MaskableGraphic {
    [SerializeField] protected string m_text = "";

    public virtual string text { get => m_text; set => m_text = value ?? ""; }
  }

  public class TextMeshProUGUI : TMP_Text {}
}
