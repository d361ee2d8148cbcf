/*
 * Runs an endless timed cycle while the component is enabled. The coroutine adds unpaused frame
 * time and shows the elapsed fraction on the progress bar. When a full cycle has passed, it resets
 * the timer, puts every object tagged "EvilFlower" into its manual time state and raises
 * OnActivated. Pause only freezes the counting, and Activate and Reset can also be called
 * directly.
 */
using System.Collections;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class GrowEvilFlowersSpell : MonoBehaviour
    {
        public float CycleLength = 120f;
        public CProgressBar ProgressBar;
        public UnityEvent OnActivated;
        
        /// <summary>
        /// Seconds counted in the current cycle. OnDisable and OnEnable do not clear it, so a
        /// restarted coroutine carries on from here.
        /// </summary>
        private float _timePassed;
        
        private bool _isPaused;

        private Coroutine _spellCoroutine;

        public void Activate()
        {
            var objs = GameObject.FindGameObjectsWithTag("EvilFlower")
                .Select(t => t.GetComponent<InteractableObject>()).ToList();

            objs.ForEach(obj =>
            {
                obj.ActivateManualTimeState();
            });
        }
        
        public void Reset()
        {
            _timePassed = 0f;
            ProgressBar.FillPercentAmount(0f);
        }

        public void Pause(bool paused)
        {
            _isPaused = paused;
        }

        private void OnEnable()
        {
            _spellCoroutine = StartCoroutine(SpellCycle());
        }

        private void OnDisable()
        {
            if (_spellCoroutine != null)
            {
                StopCoroutine(_spellCoroutine);
            }
        }

        private IEnumerator SpellCycle()
        {
            while (true)
            {
                while (_timePassed < CycleLength)
                {
                    if (_isPaused)
                    {
                        yield return null;
                    }
                    else
                    {
                        _timePassed += Time.deltaTime;
                        // This is the elapsed fraction of the cycle: 30 s into a 120 s cycle fills
                        // the bar to 0.25.
                        ProgressBar.FillPercentAmount(_timePassed / CycleLength); 
                        yield return null;
                    }
                }
                // Reset runs first, so the next cycle starts from zero before the flowers and the
                // listeners react.
                Reset();
                Activate();
                OnActivated.Invoke();
            }
        }
    }
}
