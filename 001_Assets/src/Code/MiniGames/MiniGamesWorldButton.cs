/*
 * Exposes two inspector-assigned references, a click forwarder and an inner transform, through
 * read-only properties so other scripts can reach them.
 */
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class MiniGamesWorldButton : MonoBehaviour {
    #region Inspector

    [SerializeField, NotNull] UIClickForwarder _clickForwarder;
    [SerializeField, NotNull] Transform _innerElement;

    #endregion

    public UIClickForwarder clickForwarder { get { return _clickForwarder; } }

    public Transform innerElement { get { return _innerElement; } }
  }
}
