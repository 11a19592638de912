/*
 * Repaints a wagon from a palette kept on car sprites. paintTrainWagonParts looks for a
 * TrainColorsBinding under the given CarSprites object and assigns each of its materials to every
 * renderer in the matching array here. It also swaps the first wagon's body sprites for a fresh
 * copy of the palette's prefab when both are set. Without a palette it only logs an error and
 * leaves the wagon unchanged.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
    public class TrainWagonPartsBinding : MonoBehaviour {
        
        [NotNull]
        [SerializeField]
        private SpriteRenderer[] wheels;
        
        [NotNull]
        [SerializeField]
        private SpriteRenderer[] wheelProtection;

        [NotNull]
        [SerializeField]
        private SpriteRenderer[] bigRoof;
        
        [NotNull]
        [SerializeField]
        private SpriteRenderer[] door;
        
        [NotNull]
        [SerializeField]
        private SpriteRenderer[] frame;
        
        [NotNull]
        [SerializeField]
        private SpriteRenderer[] halfWall;

        [NotNull]
        [SerializeField]
        private SpriteRenderer[] box;

        [NotNull]
        [SerializeField]
        private SpriteRenderer[] smallRoof;

        [NotNull]
        [SerializeField]
        private SpriteRenderer[] trunk;

        /// <summary>
        /// Optional; when it holds no object, the swap loop below runs zero times.
        /// </summary>
        [SerializeField] private UnityOptionGameObject firstWagonBodySprites;

        public void paintTrainWagonParts(CarSprites carSprites) {
            
            // GetComponentInChildren also checks the carSprites object itself; the result is
            // wrapped in an option whose isSome picks the branch.
            var trainColorsBinding = F.opt(carSprites.gameObject.GetComponentInChildren<TrainColorsBinding>());
            if (trainColorsBinding.isSome) {
                var colors = trainColorsBinding.get;
                setMaterials(bigRoof, colors.bigRoof);
                setMaterials(box, colors.box);
                setMaterials(door, colors.door);
                setMaterials(frame, colors.frame);
                setMaterials(halfWall, colors.halfWall);
                setMaterials(smallRoof, colors.smallRoof);
                setMaterials(trunk, colors.trunk);
                setMaterials(wheelProtection, colors.wheelProtection);
                setMaterials(wheels, colors.wheels);
                // The body runs only when both options hold a value; the old sprites are
                // deactivated, not destroyed, so each call adds another instance under the same
                // parent.
                foreach (var oldBodySprites in firstWagonBodySprites.value)
                foreach (var newPrefab in colors.firstWagonBodySpritesPrefab.value) {
                    var parent = oldBodySprites.transform.parent;
                    oldBodySprites.SetActive(false);
                    // Passing false keeps the prefab's local transform under the parent, and the
                    // local position is then zeroed to sit where the old sprites were.
                    var newBodySprites = Instantiate(newPrefab, parent, false);
                    newBodySprites.transform.localPosition = Vector3.zero;
                    newBodySprites.SetActive(true);
                }
            
            } else Log.d.error($"{nameof(TrainColorsBinding)} is not found on {nameof(CarSprites)}");

        }

        /// <summary>
        /// Every renderer in the array gets the same material, and an empty array is left as it is.
        /// </summary>
        private static void setMaterials(IEnumerable<SpriteRenderer> renderers, Material material) {
            foreach (var renderer in renderers) 
                renderer.material = material;

        }
    }
}
