using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>A car on the SolvoNor car select screen, with an arrow beside it while selected and a lock while locked.</summary>
  public class CarButtonSolvonor : CarSpritesDisplay {
    [SerializeField, NotNull] Transform _arrow;
    [SerializeField, NotNull] GameObject _selected, _locked;

    public Transform arrow => _arrow;

    public void setSelected(bool selected) => _selected.SetActive(selected);
    public void setLocked(bool locked) => _locked.SetActive(locked);
  }
}
