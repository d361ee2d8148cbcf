/*
 * Cast restores every object carrying the configured tag. It resets each object's state controller
 * with a current-state notification, resets its repeat count and turns interaction back on. It
 * then shows a marker particle system on each target for five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class RefillStorageSpell : MonoBehaviour
    {
        [SerializeField] private string tagToRefill;
        [SerializeField] private ParticleSystem particlesToMark;

        /// <summary>
        /// Filled only once, on the first Cast, with one marker for each target found at that
        /// moment. Later casts reuse these markers.
        /// </summary>
        private List<ParticleSystem> markParticlesPool = new List<ParticleSystem>();
        

        public void Cast()
        {
            var targetObjects =  GameObject.FindGameObjectsWithTag(tagToRefill);
            var refillStateControllers = targetObjects.Select(t => t.GetComponent<Interactable.StateController>()).ToList();
            var repeatControllers = targetObjects.Select(t => t.GetComponent<Interactable.RepeatWorkerController>()).ToList();
            var interactionControllers = targetObjects.Select(t => t.GetComponent<Interactable.InteractionController>()).ToList();

            refillStateControllers.ForEach(s => s.ResetWithOnNewCurrentStateInvoke());
            repeatControllers.ForEach(s => s.ResetCount());
            interactionControllers.ForEach(s => s.IsInteractionDisabled = false);
            
            if (markParticlesPool.Count == 0)
            {
                foreach (var t in targetObjects)
                    markParticlesPool.Add(Instantiate(particlesToMark, t.transform));
            }
            
            // Stopping the old routine first means a second Cast within the five-second window
            // restarts the timer, instead of letting the earlier routine hide the markers early.
            StopAllCoroutines();
            StartCoroutine(MarkRefillRoutine());
        }

        private IEnumerator MarkRefillRoutine()
        {
            markParticlesPool.ForEach(p => p.gameObject.SetActive(true));
            yield return new WaitForSeconds(5f);
            markParticlesPool.ForEach(p => p.gameObject.SetActive(false));
            yield return null;
        }
    }
}
