/*
 * Controls the renderers of a visual. It can hide every child renderer, inactive ones included, or
 * flash the active child sprites red for half a second before setting them to white.
 */
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class MainImage : MonoBehaviour
    {
        private const float HighlightTime = 0.5f;

        public void DisableRenderers()
        {
            foreach (var r in GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = false;
            }
        }

        public void HighlightRed()
        {
            // Cancels a highlight already running, so each call gets the full half second.
            StopAllCoroutines();
            StartCoroutine(Highlight());
        }

        private IEnumerator Highlight()
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var s in sprites)
            {
                s.color = Color.red;
            }

            yield return new WaitForSeconds(HighlightTime);
            foreach (var s in sprites)
            {
                s.color = Color.white;
            }
        }
    }
}
