/*
 * Overrides the Income of one named state on every tagged object within a radius, and can put it
 * back. Start collects the state controllers of those objects once and saves a copy of each target
 * state. It also sizes and wires the hover border and can cast straight away. Cast copies
 * newState.Income into each target state and plays the markers. Uncast writes the saved incomes
 * back and stops the markers. Objects are only searched for in Start, so objects added later are
 * left untouched.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace game
{
    public class RewriteStateSpell : MonoBehaviour
    {
        [SerializeField] private string tagToFind;
        [SerializeField] private string stateToRewrite;
        [SerializeField] private Interactable.StateData newState;
        [SerializeField] private float radius;
        [SerializeField] private SpriteRenderer borderRenderer;
        [SerializeField] private bool activeOnStart;
        [SerializeField] private ParticleSystem particlesToMark;
        private List<Interactable.StateController> stateControllersInRadius = new List<Interactable.StateController>();
        private List<ParticleSystem> markParticles = new List<ParticleSystem>();

        /// <summary>
        /// Copies of the original states, kept in the same order as stateControllersInRadius.
        /// Uncast relies on that matching order.
        /// </summary>
        private List<Interactable.StateData> savedStates = new List<Interactable.StateData>(); 
        private void Start()
        {
            GameObject.FindGameObjectsWithTag(tagToFind).ToList()
                .FindAll(obj => (obj.transform.position - transform.position).magnitude < radius)
                .ForEach(obj =>
                {
                    stateControllersInRadius.Add(obj.GetComponent<Interactable.StateController>());
                    if (particlesToMark)
                    {
                        markParticles.Add(Instantiate(particlesToMark, obj.transform));
                    }
                });
            
            // The markers are created stopped and play only while the spell is cast.
            markParticles.ForEach(p => p.Stop());
            stateControllersInRadius.ForEach(sc => savedStates.Add(sc.GetStates.Find(s => s.StateName == stateToRewrite).GetCopy()));
            if (stateControllersInRadius.Count != savedStates.Count)
            {
                Debug.LogError("Something goes wrong! check search parameters");
            }
            if (borderRenderer)
            {
                // Scales the sprite so its width and height match the diameter. For example,
                // radius 2 with a sprite 0.5 units wide gives a scale of 8, which is 4 units
                // across.
                borderRenderer.transform.localScale = new Vector3(2 * radius / borderRenderer.sprite.bounds.size.x,
                    2 * radius / borderRenderer.sprite.bounds.size.y, 1f);
                var ev = GetComponentInParent<Interactable.IMouseEvents>();
                ev.OnMouseEnterInteraction.AddListener(() =>
                {
                    borderRenderer.enabled = true;
                });
                ev.OnMouseExitInteraction.AddListener(() =>
                {
                    borderRenderer.enabled = false;
                });
            }
            if (activeOnStart)
            {
                // This runs after the states are saved, so the saved copies hold the unchanged
                // incomes.
                Cast();
            }
        }

        public void Cast()
        {
            stateControllersInRadius.ForEach(sc => 
                sc.GetStates.Find(s => s.StateName == stateToRewrite).Income = newState.Income);
            markParticles.ForEach(p => p.Play());
        }

        public void Uncast()
        {
            for (int i = 0; i < stateControllersInRadius.Count; i++)
            {
                stateControllersInRadius[i].GetStates.Find(s => s.StateName == stateToRewrite).Income = savedStates[i].Income;
                markParticles.ForEach(p => p.Stop());
            }
        }
    }
}
