using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// Cuts two holes in a screen-covering mask: every frame the mask's material gets the positions
  /// of the two hole transforms, so moving a transform moves its hole.
  /// </summary>
  public class HolesMaterialMapper : MonoBehaviour {
    const string
      FIRST_HOLE_X = "_FirstHoleX", FIRST_HOLE_Y = "_FirstHoleY",
      SECOND_HOLE_X = "_SecondHoleX", SECOND_HOLE_Y = "_SecondHoleY";

    [SerializeField, NotNull] Material _material;
    [SerializeField, NotNull] Transform _firstHolePos;
    [SerializeField, NotNull] Transform _secondHolePos;

    public Transform firstHolePos => _firstHolePos;
    public Transform secondHolePos => _secondHolePos;

    void LateUpdate() {
      var first = _firstHolePos.position;
      var second = _secondHolePos.position;
      _material.SetFloat(FIRST_HOLE_X, first.x);
      _material.SetFloat(FIRST_HOLE_Y, first.y);
      _material.SetFloat(SECOND_HOLE_X, second.x);
      _material.SetFloat(SECOND_HOLE_Y, second.y);
    }
  }
}
