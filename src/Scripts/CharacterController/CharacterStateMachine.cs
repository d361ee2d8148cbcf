/*
 * Holds one current BaseState per character, running its OnStateEnter and then its Tick as a
 * coroutine. Each step checks that no nested SetState call from exit or enter code has replaced
 * the state.
 */
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class CharacterStateMachine : MonoBehaviour
    {
        private Coroutine _tickCoroutine;

        public BaseState CurrentState { get; private set; }
        public UnityEvent OnStateChanged { get; } = new UnityEvent();

        public void SetState(BaseState state)
        {
            var previous = CurrentState;
            // Set before the old state exits, so if OnStateExit calls SetState, the nested call
            // wins and this call returns at the check below.
            CurrentState = state;
            previous?.OnStateExit();
            if (_tickCoroutine != null)
            {
                StopCoroutine(_tickCoroutine);
                _tickCoroutine = null;
            }

            if (CurrentState != state)
            {
                return;
            }

            state.OnStateEnter();
            if (CurrentState != state)
            {
                return;
            }

            if (gameObject.activeInHierarchy)
            {
                var tick = StartCoroutine(state.Tick());
                // Tick runs synchronously up to its first yield; if that changed the state, its
                // handle is not kept.
                if (CurrentState == state)
                {
                    _tickCoroutine = tick;
                }
            }

            if (CurrentState == state)
            {
                OnStateChanged.Invoke();
            }
        }
    }
}
