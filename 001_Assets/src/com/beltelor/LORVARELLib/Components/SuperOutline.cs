using UnityEngine;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>
  /// An outline around the UI graphic on its object, drawn as count copies of the graphic in the
  /// effect colour, spread evenly on an ellipse of the effect distance around it.
  /// </summary>
  public class SuperOutline : MonoBehaviour {
    [SerializeField] Color _effectColor = new Color(0, 0, 0, 0.5f);
    [SerializeField] Vector2 _effectDistance = new Vector2(1, -1);
    [SerializeField, Range(1, 64)] int _count = 8;

    public Color effectColor { get => _effectColor; set => _effectColor = value; }
    public Vector2 effectDistance { get => _effectDistance; set => _effectDistance = value; }
    public int count { get => _count; set => _count = Mathf.Max(1, value); }
  }
}
