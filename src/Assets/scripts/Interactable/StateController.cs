/*
 * Steps an object through an ordered list of StateData. Each state ends when its StateTransition
 * reaches full progress, which moves to the next index; past the last one, OnAllStatesFinished is
 * raised. Progress comes either from a per-frame timer this controller runs for states with
 * TimeState set and ManualTimeState clear, or from outside calls to BeginTransition and
 * AddCurrentTransitionProgress. The first state is entered lazily, by Start or by the first read
 * of CurrentStateData, so its finish listener exists before progress is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class StateController : MonoBehaviour
    {
        [SerializeField] private List<StateData> _states = new List<StateData>();

        /// <summary>
        /// Ranges from 0 to the state count; a value equal to the count means every state is done.
        /// </summary>
        private int _currentIndex;
        private bool _entered;
        private Coroutine _timeCoroutine;

        public StateData CurrentStateData
        {
            get
            {
                // Reading this enters the first state if Start has not run yet; the result is null
                // once all states are done or when there are none.
                EnterFirstState();
                return _currentIndex < _states.Count ? _states[_currentIndex] : null;
            }
        }

        public List<StateData> GetStates => _states;
        public int StatesCount => _states.Count;
        public UnityEvent<StateInfo> OnNewCurrentState { get; } = new UnityEvent<StateInfo>();
        public UnityEvent OnAllStatesFinished { get; } = new UnityEvent();
        public UnityEvent<StateTransition> OnStateTransitionStarted { get; } = new UnityEvent<StateTransition>();

        private void Start()
        {
            EnterFirstState();
        }

        private void EnterFirstState()
        {
            if (_entered || _states.Count == 0)
            {
                return;
            }

            _entered = true;
            SetCurrent(_currentIndex, false);
        }

        public StateData GetStateByName(string stateName)
        {
            return _states.Find(s => s.StateName == stateName);
        }

        public void SetStateByName(string stateName)
        {
            // Unknown names are ignored; with duplicate names, the first match wins.
            var index = _states.FindIndex(s => s.StateName == stateName);
            if (index >= 0)
            {
                SetCurrent(index, true);
            }
        }

        public void ForwardToState(int stateIndex)
        {
            SetCurrent(stateIndex, true);
        }

        public void ForwardToState(string stateName)
        {
            SetStateByName(stateName);
        }

        public void NextState()
        {
            // If nothing was entered yet, state 0 is set up first, so this call moves on to index
            // 1.
            EnterFirstState();
            SetCurrent(_currentIndex + 1, true);
        }

        public void AddCurrentTransitionProgress(float progress)
        {
            var state = CurrentStateData;
            if (state == null)
            {
                return;
            }

            // Passing 1 finishes the state at once, and the finish listener advances to the next
            // state within this call.
            BeginTransition(state.Transition);
            state.Transition.AddNormalizedProgress(progress);
        }

        public void ChangeStateDuration(string stateName, float delta)
        {
            var state = GetStateByName(stateName);
            if (state != null)
            {
                // Running timers read WorkTime each frame, so the change applies from the next
                // frame.
                state.WorkTime += delta;
            }
        }

        public void ResetMe()
        {
            // Returns to the first state without raising OnNewCurrentState; the method below
            // raises it.
            SetCurrent(0, false);
        }

        public void ResetWithOnNewCurrentStateInvoke()
        {
            SetCurrent(0, true);
        }

        internal void BeginTransition(StateTransition transition)
        {
            // Keeps OnStateTransitionStarted to one firing per transition object.
            if (transition.Started || transition.Finished)
            {
                return;
            }

            transition.Start();
            OnStateTransitionStarted.Invoke(transition);
        }

        internal void StartTimeTransition()
        {
            var state = CurrentStateData;
            // Coroutines cannot start on an inactive object, so no timer runs then.
            if (state == null || !gameObject.activeInHierarchy)
            {
                return;
            }

            if (_timeCoroutine != null)
            {
                StopCoroutine(_timeCoroutine);
            }

            _timeCoroutine = StartCoroutine(TimeTransition(state));
        }

        private IEnumerator TimeTransition(StateData state)
        {
            var transition = state.Transition;
            BeginTransition(transition);
            while (!transition.Finished)
            {
                yield return null;
                // The yield comes first, so at least one frame passes even when WorkTime is 0.
                transition.AddNormalizedProgress(state.WorkTime > 0f ? Time.deltaTime / state.WorkTime : 1f);
            }
        }

        private void SetCurrent(int index, bool invokeNewState)
        {
            _entered = true;
            if (_timeCoroutine != null)
            {
                StopCoroutine(_timeCoroutine);
                _timeCoroutine = null;
            }

            // With 3 states, an index of 3 or more means finished and raises OnAllStatesFinished;
            // negative indices become 0.
            _currentIndex = Mathf.Clamp(index, 0, _states.Count);
            if (_currentIndex >= _states.Count)
            {
                OnAllStatesFinished.Invoke();
                return;
            }

            var state = _states[_currentIndex];
            // Each entry starts a fresh transition at zero progress, and only that object gets the
            // finish listener.
            state.NewTransition();
            state.Transition.OnTransitionFinished.AddListener(OnTransitionFinished);
            if (invokeNewState)
            {
                OnNewCurrentState.Invoke(new StateInfo {State = state, StateIndex = _currentIndex});
            }

            // A listener of OnNewCurrentState may already have moved to another state, so the
            // timer starts only if this one is still current.
            if (state.TimeState && !state.ManualTimeState && _currentIndex < _states.Count &&
                _states[_currentIndex] == state)
            {
                StartTimeTransition();
            }
        }

        private void OnTransitionFinished(StateTransition transition)
        {
            // Finishes of transitions that no longer belong to the current state are ignored.
            if (_currentIndex < _states.Count && transition.State == _states[_currentIndex])
            {
                NextState();
            }
        }
    }
}
