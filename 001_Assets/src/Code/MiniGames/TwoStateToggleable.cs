using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.MiniGames {
  /// <summary>
  /// Something tapped that turns between two sides, A (shown at first) and B: it folds flat, swaps
  /// the side shown and unfolds. The state changes once the turn ends.
  /// </summary>
  public class TwoStateToggleable : MonoBehaviour, IPointerClickHandler {
    public enum State : byte { A, B }

    [SerializeField, NotNull] GameObject _sideA, _sideB;
    [SerializeField] float _turnSeconds = .4f;

    readonly Subject<Unit> _click = new Subject<Unit>(), _current = new Subject<Unit>();

    public State state { get; private set; }
    public IObservable<Unit> click => _click;
    /// <summary>Emits when the running turn ends.</summary>
    public IObservable<Unit> current => _current;

    public void OnPointerClick(PointerEventData eventData) => _click.push(F.unit);

    public void playForward() => turnTo(State.B);
    public void rollBack() => turnTo(State.A);

    void turnTo(State target) =>
      transform.DOScaleX(0, _turnSeconds / 2).OnComplete(() => {
        _sideA.SetActive(target == State.A);
        _sideB.SetActive(target == State.B);
        transform.DOScaleX(1, _turnSeconds / 2).OnComplete(() => {
          state = target;
          _current.push(F.unit);
        });
      });
  }
}
