/*
 * Asset that holds the prefabs the mini-games menu is built from: the screen, small and large
 * click buttons, and the world-select button.
 */
using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {

  /// <summary>
  /// Adds a Game &gt; Mini Games Data entry to the editor's Create menu so the asset can be made
  /// there.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/Mini Games Data")]
  public class MiniGamesData : ScriptableObject {
    [SerializeField, NotNull] MiniGamesScreen _screenPrefab;
    [SerializeField, NotNull] UIClickForwarder _buttonPrefabSmall;
    [SerializeField, NotNull] UIClickForwarder _buttonPrefabLarge;
    [SerializeField, NotNull] MiniGamesWorldButton _buttonPrefabWorld;

    public MiniGamesScreen screenPrefab => _screenPrefab;
    public UIClickForwarder buttonPrefabSmall => _buttonPrefabSmall;
    public UIClickForwarder buttonPrefabLarge => _buttonPrefabLarge;
    public MiniGamesWorldButton buttonPrefabWorld => _buttonPrefabWorld;
  }
}
