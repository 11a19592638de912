/*
 * Unity asset, creatable from the editor's Create menu, storing the loading bar's graphic style.
 */
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace Assets.Code.Init {
  [CreateAssetMenu(menuName = "Game/Loader Style")]
  [AdvancedInspector.AdvancedInspector(true)]
  public class LoaderStyle : ScriptableObject {
    public GraphicStyle loadingBarStyle;
  }
}
