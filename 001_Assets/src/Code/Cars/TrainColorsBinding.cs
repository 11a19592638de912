/*
 * Holds one material per train part, plus an optional replacement body prefab, which
 * TrainWagonPartsBinding copies onto a wagon.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
    public class TrainColorsBinding : MonoBehaviour {
        public Material wheels;
        public Material wheelProtection;
        public Material bigRoof;
        public Material door;
        public Material frame;
        public Material halfWall;
        public Material box;
        public Material smallRoof;
        public Material trunk;
        public UnityOptionGameObject firstWagonBodySpritesPrefab;
    }
}
