/*
 * Animates the _Cutoff float of a renderer's material between two serialized values over a given
 * time, forward or reversed, with one tween running at a time.
 */
using System.Collections;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using Coroutine = UnityEngine.Coroutine;

namespace Assets.MiniScripts.CodeEvents
{
    internal class TweenAlphaCutoff : MonoBehaviour
    {
        [SerializeField]
        private Renderer spriteRenderer;

        [SerializeField]
        private float tweenFrom;

        [SerializeField]
        private float tweenTo;

        /// <summary>
        /// Holds the running tween so that a new start can stop it first, and two tweens never
        /// write _Cutoff together.
        /// </summary>
        private Coroutine coroutine;

        public void StartTween(float time)
        {
            if (coroutine != null) StopCoroutine(coroutine);
            coroutine = StartCoroutine(tween(time));
        }

        public void StartReverseTween(float time)
        {
            if (coroutine != null) StopCoroutine(coroutine);
            coroutine = StartCoroutine(tween(time, reverse: true));
        }

        private IEnumerator tween(float seconds, bool reverse = false)
        {
            // The seconds.seconds() is an extension method defined in TLPLib.
            var interval = new CoroutineInterval(seconds.seconds(), TimeScale.Unity);
            foreach (var p in interval)
            {
                // Forward gives tweenFrom when p.value is 0 and tweenTo at 1; reverse swaps them.
                spriteRenderer.material.SetFloat("_Cutoff", !reverse ? Mathf.Lerp(tweenTo, tweenFrom, 1 - p.value) : Mathf.Lerp(tweenFrom, tweenTo, 1 - p.value));
                yield return null;
            }
            // Sets the exact end value once the interval is done.
            spriteRenderer.material.SetFloat("_Cutoff", reverse ? tweenFrom : tweenTo);
        }
    }
}
