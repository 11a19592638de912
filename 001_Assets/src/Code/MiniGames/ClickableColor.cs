/*
 * Turns clicks forwarded by a UI element into a stream of this component's color.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  /** Holds a color that can be clicked. */
  public class ClickableColor : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder forwarder;
    [SerializeField] Color _color = Color.white;

    public Color color => _color;

    /// <summary>
    /// Built on first read and reused; each click emits _color as it is at that moment.
    /// </summary>
    IObservable<Color> __colorClicked;
    public IObservable<Color> colorClicked => 
      __colorClicked ?? (__colorClicked = forwarder.onClick.map(_ => color));
  }
}
