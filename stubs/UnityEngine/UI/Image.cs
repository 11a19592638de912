// Stand-in for Unity's Image (shows a sprite) and RawImage (shows a texture).
namespace UnityEngine.UI {
  public class Image : MaskableGraphic {
    [SerializeField] Sprite m_Sprite;
    [SerializeField] bool m_PreserveAspect;
    [SerializeField] float m_FillAmount = 1;

    public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    /// <summary>Whether the sprite keeps its proportions inside the image's rect.</summary>
    public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    /// <summary>How much of a filled image shows, from 0 to 1.</summary>
    public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
  }

  public class RawImage : MaskableGraphic {
    [SerializeField] Texture m_Texture;

    public Texture texture { get => m_Texture; set => m_Texture = value; }
  }
}
