/*
 * Fades listed sprite objects in or out, chosen by index, over FadeDuration seconds.
 * EnableAndFadeIn activates the object first and then raises alpha from 0 to 1. FadeOutAndDisable
 * lowers alpha from 1 to 0 and deactivates the object at the end. Each call starts its own
 * coroutine, so two overlapping fades on one object both write its alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tweens
{
    public class FadeInTween : MonoBehaviour
    {
        public List<GameObject> TargetObjects = new List<GameObject>();
        public float FadeDuration = 0.5f;

        public void EnableAndFadeIn(int index)
        {
            // The index must fall within TargetObjects, otherwise the list indexer throws.
            var target = TargetObjects[index];
            target.SetActive(true);
            StartCoroutine(Fade(target, 0f, 1f, false));
        }

        public void FadeOutAndDisable(int index)
        {
            StartCoroutine(Fade(TargetObjects[index], 1f, 0f, true));
        }

        public void SwitchTargetObjects(bool value)
        {
            TargetObjects.ForEach(o => o.SetActive(value));
        }

        /// <summary>
        /// Alpha moves linearly with elapsed time. With FadeDuration 0.5 and 0.1 s frames, a
        /// fade-in sets 0, 0.2, 0.4, 0.6 and 0.8, then sets the exact end value after the loop. A
        /// FadeDuration of 0 or less skips the loop and goes straight to the end value.
        /// </summary>
        private IEnumerator Fade(GameObject target, float from, float to, bool disableAtEnd)
        {
            var sprite = target.GetComponent<SpriteRenderer>();
            for (var time = 0f; time < FadeDuration; time += Time.deltaTime)
            {
                SetAlpha(sprite, Mathf.Lerp(from, to, time / FadeDuration));
                yield return null;
            }

            SetAlpha(sprite, to);
            if (disableAtEnd)
            {
                target.SetActive(false);
            }
        }

        private static void SetAlpha(SpriteRenderer sprite, float alpha)
        {
            // An object without a SpriteRenderer is still activated or deactivated, but it is not
            // faded.
            if (sprite == null)
            {
                return;
            }

            var color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
    }
}
