/*
 * Editor-creatable asset, under the Game menu, holding one Texture reference.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Init
{
    [CreateAssetMenu(menuName = "Game/Loading Image"), AdvancedInspector(true)]
    public class LoadingImage : ScriptableObject
    {
        public Texture loadingImage;
    }
}
