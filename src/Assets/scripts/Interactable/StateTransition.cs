using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    /// <summary>The way from a state to the next: progress 0..1, made by a worker's work or by time.</summary>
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

        /// <summary>The work on it stopped: its progress is lost.</summary>
        internal void Halt()
        {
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
