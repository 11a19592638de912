/*
 * Editor-creatable asset, under the Game menu, holding one GameObject reference.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Init
{
    [CreateAssetMenu(menuName = "Game/Loader Logo"), AdvancedInspector(true)]
    public class LoaderLogo : ScriptableObject
    {
        public GameObject logo;
    }
}
