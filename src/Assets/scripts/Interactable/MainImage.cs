using System.Collections;
using UnityEngine;

namespace Interactable
{
    /// <summary>The picture of an object.</summary>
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

        /// <summary>Tints the sprites red for a moment.</summary>
        public void HighlightRed()
        {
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
