/*
 * Serializable settings for one step of a state sequence: its work duration, income and price,
 * whether it advances by time, and which animation each worker type plays. Each StateData lazily
 * owns one current StateTransition, which StateController replaces on every entry into the state.
 */
using System;
using System.Collections.Generic;
using game;
using UnityEngine.Events;

namespace Interactable
{
    [Serializable]
    public class StateData
    {
        [Serializable]
        public class WorkerAnimation
        {
            public E_PEOPLE_TYPE WorkerType;
            public string Animation;
        }

        public string StateName;
        /// <summary>
        /// A value of zero or less completes the transition on the first frame of progress.
        /// </summary>
        public float WorkTime = 1f;
        public ResourceHolder Income = new ResourceHolder();
        public ResourceHolder Price = new ResourceHolder();

        public bool TimeState;
        /// <summary>
        /// IsTimeState counts either flag, but StateController starts its own timer only when
        /// TimeState is set and ManualTimeState is clear.
        /// </summary>
        public bool ManualTimeState;

        public string Animation = "work";
        public List<WorkerAnimation> WorkerAnimations = new List<WorkerAnimation>();
        public UnityEvent OnAnimationSync = new UnityEvent();

        private StateTransition _transition;

        public StateTransition Transition => _transition ??= new StateTransition(this);

        internal void NewTransition()
        {
            _transition = new StateTransition(this);
        }

        public bool IsTimeState()
        {
            return TimeState || ManualTimeState;
        }

        public string GetAnimationByWorkerType(E_PEOPLE_TYPE workerType)
        {
            // The first entry for the worker type wins; with no entry, the default Animation
            // applies.
            return WorkerAnimations.Find(a => a.WorkerType == workerType)?.Animation ?? Animation;
        }

        public void TriggerAnimationSync()
        {
            OnAnimationSync.Invoke();
        }

        public StateData GetCopy()
        {
            // The WorkerAnimations list is new, but its entries and the OnAnimationSync event
            // object are shared with the original; the copy gets its own transition on first use.
            return new StateData
            {
                StateName = StateName,
                WorkTime = WorkTime,
                Income = new ResourceHolder {Resources = Income.Resources.Copy()},
                Price = new ResourceHolder {Resources = Price.Resources.Copy()},
                TimeState = TimeState,
                ManualTimeState = ManualTimeState,
                Animation = Animation,
                WorkerAnimations = new List<WorkerAnimation>(WorkerAnimations),
                OnAnimationSync = OnAnimationSync
            };
        }
    }
}
