/*
 * Base for timed effects on a character. Apply runs a coroutine on the character's controller that
 * calls the subclass's ApplyEffect once, sums frame time until the duration has passed, then calls
 * ClearEffect and sets IsOver. SumEffect lets a repeated effect extend the running one instead of
 * starting another. Subclasses override ClearEffect to undo what ApplyEffect did, calling the base
 * first to stop the timer.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public abstract class StatusEffect
    {
        /// <summary>
        /// Set only when the timer runs out on its own; ending the effect by calling ClearEffect
        /// directly leaves it false.
        /// </summary>
        public bool IsOver;
        protected readonly CharacterController CharacterController;
        private float _durationTime;
        private float _passedTime;
        private Coroutine _effectCoroutine;

        protected StatusEffect(CharacterController characterController, float duration)
        {
            CharacterController = characterController;
            _durationTime = duration;
        }
        
        public void Apply()
        {
            // Reapplying stops the previous run first, so one instance never has two timer loops
            // at once.
            if (_effectCoroutine != null)
            {
                CharacterController.StopCoroutine(_effectCoroutine);
            }
            
            _effectCoroutine = CharacterController.StartCoroutine(EffectCoroutine());
        }

        private IEnumerator EffectCoroutine()
        {
            ApplyEffect();
            
            // Time is summed per frame, e.g. a 3 second duration at 60 fps ends after about 180
            // frames.
            while (_passedTime < _durationTime)
            {
                _passedTime += Time.deltaTime;
                yield return null;
            }
            
            ClearEffect();
            IsOver = true;
        }

        public void SumEffect(StatusEffect effect)
        {
            // Takes the other effect's duration and zeroes the elapsed time. With 3 of 5 seconds
            // gone, summing a 4 second effect leaves 4 more seconds. ApplyEffect is not called
            // again, so buffs are not added twice.
            _durationTime = effect._durationTime;
            _passedTime = 0;
        }

        protected abstract void ApplyEffect();

        public virtual void ClearEffect()
        {
            CharacterController.StopCoroutine(_effectCoroutine);
        }
    }
}
