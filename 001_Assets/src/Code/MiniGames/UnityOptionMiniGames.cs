using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.MiniGames {
  [System.Serializable]
  public class UnityOptionMiniGames : UnityOption<MiniGamesData> {}
}
