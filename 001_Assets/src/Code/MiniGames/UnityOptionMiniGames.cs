/*
 * Non-generic optional MiniGamesData reference that Unity can serialize in inspector fields.
 */
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.MiniGames {
  [System.Serializable]
  public class UnityOptionMiniGames : UnityOption<MiniGamesData> {}
}
