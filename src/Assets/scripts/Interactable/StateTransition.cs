/*
 * Tracks the normalized progress of one state's transition from 0 to 1, raising
 * OnTransitionFinished once when it reaches 1 and ignoring any progress after that.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class StateTransition
    {
        private bool _running;

        public StateTransition(StateData state)
        {
            State = state;
        }

        public StateData State { get; }
        public float Progress { get; private set; }
        public bool Finished { get; private set; }
        public bool InProgress => !Finished && (_running || Progress > 0f);
        public UnityEvent<StateTransition> OnTransitionFinished { get; } = new UnityEvent<StateTransition>();

        internal bool Started { get; private set; }

        internal void Start()
        {
            Started = true;
            _running = true;
        }

        internal void Halt()
        {
            // Clears progress and the running flag but leaves Started set, so a later
            // BeginTransition on this object does not announce a start again.
            _running = false;
            Progress = 0f;
        }

        public void AddNormalizedProgress(float value)
        {
            if (Finished)
            {
                return;
            }

            _running = true;
            // Clamped at 1: 0.7 plus 0.5 gives 1 and finishes the transition.
            Progress = Mathf.Min(1f, Progress + value);
            if (Progress < 1f)
            {
                return;
            }

            Finished = true;
            _running = false;
            OnTransitionFinished.Invoke(this);
        }

        public void ResetProgress()
        {
            Progress = 0f;
        }
    }
}
