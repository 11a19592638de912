using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>The panel that a pause opens over the level, over a tint: resume, restart and home, and a close button where it has one.</summary>
  public class PausePanelBinding : MonoBehaviour {
    [SerializeField, NotNull] Image _tint;
    [SerializeField, NotNull] UIClickForwarder _tintClickForwarder, _resume, _restart, _home;
    [SerializeField, NotNull] Transform _panel;
    [SerializeField, NotNull] UnityOptionUIClickForwarder _close = new UnityOptionUIClickForwarder();

    public Image tint => _tint;
    public UIClickForwarder tintClickForwarder => _tintClickForwarder;
    public UIClickForwarder resume => _resume;
    public UIClickForwarder restart => _restart;
    public UIClickForwarder home => _home;
    public Transform panel => _panel;
    public UnityOptionUIClickForwarder close => _close;
  }
}
