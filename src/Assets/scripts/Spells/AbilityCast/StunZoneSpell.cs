/*
 * Stuns every IStun worker within StunZoneRadius on a repeating timer. The timer starts when the
 * component is enabled, or at the level-start event when OnLevelStart is set. The coroutine counts
 * unpaused time until 1.5 seconds before the end of the cycle and raises StartAnimationEvent. It
 * then lets the rest of the time run out, resets and stuns. Cast plays the animation and stuns at
 * once without touching the timer. The radar image is scaled to the radius and shown only while
 * the mouse is over it, and Pause also hides the progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class StunZoneSpell : MonoBehaviour
    {
        public bool OnLevelStart;
        public float CycleLength = 25f;
        public float StunZoneRadius = 1.5f;

        public UnityEvent StartAnimationEvent = new UnityEvent();
        public UnityEvent SpellAppliedEvent = new UnityEvent();
        
        [SerializeField] private SpriteRenderer _radarImage;
        [SerializeField] private CProgressBar _progressBar;

        private float _timePassed;
        
        private bool _isPaused;

        private Coroutine _spellCycleCoroutine;

        private void OnValidate()
        {
            if (_radarImage.sprite == null) return;
            _radarImage.transform.localScale =
                new Vector3(2 * StunZoneRadius / _radarImage.sprite.bounds.size.x,
                    2 * StunZoneRadius / _radarImage.sprite.bounds.size.y, 1f);
        }

        private void OnEnable()
        {
            if (OnLevelStart)
            {
                // The cycle waits for the level-start event. OnDisable removes this listener, and
                // the Instance check there covers the case where the controller is null.
                CLevelController.Instance.OnLevelStarted.AddListener(StartSpellCycle);
            }
            else
            {
                StartSpellCycle();
            }
        }

        private void OnDisable()
        {
            if (CLevelController.Instance != null) CLevelController.Instance.OnLevelStarted.RemoveListener(StartSpellCycle);
        }

        private void StartSpellCycle()
        {
            // Stopping any running coroutine first keeps only one cycle alive when StartSpellCycle
            // runs again, for example after the component is enabled again.
            if (_spellCycleCoroutine != null)
            {
                StopCoroutine(_spellCycleCoroutine);
            }
            _spellCycleCoroutine = StartCoroutine(SpellCycle());
        }

        private void Start()
        {
            _radarImage.transform.localScale =
                new Vector3(2 * StunZoneRadius / _radarImage.sprite.bounds.size.x,
                    2 * StunZoneRadius / _radarImage.sprite.bounds.size.y, 1f);
            _radarImage.gameObject.SetActive(false);
            var evm = GetComponentInParent<IMouseEvents>();
            evm.OnMouseEnterInteraction.AddListener(() =>
            {
                _radarImage.gameObject.SetActive(true);
            });
            evm.OnMouseExitInteraction.AddListener(() =>
            {
                _radarImage.gameObject.SetActive(false);
            });
        }   

        public void Reset()
        {
            _timePassed = 0f;
            _progressBar.FillPercentAmount(0f);
            // Reset also unpauses, which shows the progress bar again.
            Pause(false);
        }

        public void Pause(bool paused)
        {
            _progressBar.gameObject.SetActive(!paused);
            _isPaused = paused;
        }

        private IEnumerator SpellCycle()
        {
            while (true)
            {
                // With a CycleLength of 25, this phase ends at 23.5 s, leaving 1.5 s for the cast
                // animation before the stun.
                while (_timePassed < CycleLength-1.5)
                {
                    if (_isPaused)
                    {
                        yield return null;
                    }
                    else
                    {
                        _timePassed += Time.deltaTime;
                        _progressBar.FillPercentAmount(_timePassed / CycleLength); 
                        yield return null;
                    }
                } 
                
                StartAnimationEvent.Invoke();
                // This last stretch ignores _isPaused, so once the animation has started, the stun
                // follows.
                while (_timePassed < CycleLength)
                {
                    _timePassed += Time.deltaTime;
                    _progressBar.FillPercentAmount(_timePassed / CycleLength);
                    yield return null;
                }

                Reset();
                StunZone();
            }
        }

        private void StunZone()
        {
            CLevelController.Instance.GetUnitController().GetWorkersInZoneWithInterface<IStun>(transform.position, StunZoneRadius).ForEach(w =>
            {
                w.StunMe(null);
            });
            // Raised after the stun loop, even when no worker was in range.
            SpellAppliedEvent.Invoke();
        }

        public void Cast()
        {
            StartAnimationEvent.Invoke();
            StunZone();
        }
    }
}
