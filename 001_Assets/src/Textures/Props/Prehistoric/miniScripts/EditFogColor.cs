/*
 * Changes the scene's global fog settings in RenderSettings, either at once or over time.
 * SetGlobalFog and SetFogColor copy the serialized targets directly. The tween methods start
 * coroutines that blend from the values in effect when they start toward the same targets.
 * Entering any 2D trigger also applies the target color.
 */
namespace Assets.Textures.Props.Prehistoric.miniScripts {
    using com.beltelor.LORVARELLib.Components.Interfaces;
    using com.beltelor.LORVARELLib.Concurrent;
    using com.beltelor.LORVARELLib.Data;
    using System.Collections;
    using UnityEngine;

    [AddComponentMenu("")]
    public class EditFogColor : MonoBehaviour, IMB_OnTriggerEnter2D {
        [SerializeField] private float duration;
        [SerializeField] private Color color;
        [SerializeField] private FogMode fogMode;
        [SerializeField] private float fogDensity;
        [SerializeField] private float startFog;
        [SerializeField] private float endFog;

        /// <summary>
        /// The other collider is not checked, so any object entering the trigger changes the fog
        /// color.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other) {
            RenderSettings.fogColor = color;
        }

        public void SetGlobalFog() {
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = startFog;
            RenderSettings.fogEndDistance = endFog;
        }

        public void SetFogColor() {
            RenderSettings.fogColor = color;
        }

        public void ColorTweenWithDuration() {
            StartCoroutine(TweenColor(duration));
        }

        public void ColorTween(float seconds) {
            StartCoroutine(TweenColor(seconds));
        }

        /// <summary>
        /// Only the start distance, end distance and density are blended here; fogMode itself is
        /// set only by SetGlobalFog.
        /// </summary>
        public void FogModeTween(float seconds) {
            StartCoroutine(TweenFogMode(seconds));
        }

        IEnumerator TweenColor(float seconds) {
            Color originalColor = RenderSettings.fogColor;
            
            foreach (Percentage p in new CoroutineInterval(seconds.seconds()))
            {
                // Lerp(color, original, 1 - p) equals Lerp(original, color, p). So p = 0 keeps the
                // starting color, p = 1 reaches the target, and p = 0.25 gives 75% original.
                RenderSettings.fogColor = Color.Lerp(color, originalColor, 1 - p.value);
                yield return null;
            }
        }
        
        IEnumerator TweenFogMode(float seconds) {
            float startingStartFog = RenderSettings.fogStartDistance;
            float startingEndFog = RenderSettings.fogEndDistance;
            float startingDensity = RenderSettings.fogDensity;
            
            foreach (Percentage p in new CoroutineInterval(seconds.seconds()))
            {
                RenderSettings.fogStartDistance = Mathf.Lerp(startFog, startingStartFog, 1 - p.value);
                RenderSettings.fogEndDistance = Mathf.Lerp(endFog, startingEndFog, 1 - p.value);
                RenderSettings.fogDensity = Mathf.Lerp(fogDensity, startingDensity, 1 - p.value);
                yield return null;
            }
            // The targets are written after the loop so the fog ends exactly on them whatever the
            // last step's percentage was.
            RenderSettings.fogStartDistance = startFog;
            RenderSettings.fogEndDistance = endFog;
            RenderSettings.fogDensity = fogDensity;
        }
        
        

        /// <summary>
        /// The duration is read when ColorTweenWithDuration starts a tween, so a change here
        /// affects later calls only.
        /// </summary>
        public void setDuration(float duration) => this.duration = duration;
    }
}
