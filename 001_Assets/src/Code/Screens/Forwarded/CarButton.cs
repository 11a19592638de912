using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// A playable car on a page of the car select screen; its canvases are raised while a newly
  /// unlocked car is revealed, and the green text shows over it then.
  /// </summary>
  public class CarButton : CarSpritesDisplay {
    [SerializeField, NotNull] Canvas _buttonCanvas, _greenTextCanvas;
    [SerializeField, NotNull] GameObject _greenTextBackground;
    [SerializeField, NotNull] UIDownScaleWithSound _uiDownScale;

    /// <summary>Whether the car is on the page in the middle of the carousel.</summary>
    public readonly IRxRef<bool> highPriority = RxRef.a(false);

    public Canvas buttonCanvas => _buttonCanvas;
    public Canvas greenTextCanvas => _greenTextCanvas;
    public GameObject greenTextBackground => _greenTextBackground;
    public UIDownScaleWithSound uiDownScale => _uiDownScale;
  }
}
