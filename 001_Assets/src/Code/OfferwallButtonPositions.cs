/*
 * Keeps two anchor transforms and reparents the offerwall button to one of them, depending on
 * whether the play screen is showing.
 */
using UnityEngine;

namespace Assets.Code {
  public class OfferwallButtonPositions : MonoBehaviour {
    [SerializeField] RectTransform _normalPosition;
    [SerializeField] RectTransform _playScreenPosition;
    [SerializeField] OfferwallButton _button;

    public RectTransform normalPosition => _normalPosition;
    public RectTransform playScreenPosition => _playScreenPosition;
    public OfferwallButton button => _button;

    public void setPosition(bool inPlayScreen) {
      // Passing false keeps the button's local transform values, so its placement comes from the
      // chosen anchor.
      button.transform.SetParent(inPlayScreen ? playScreenPosition : normalPosition, false);
    }
  }
}
