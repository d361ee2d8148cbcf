/*
 * Lets workers perform the current state of the InteractableObject on the same GameObject. An
 * arriving worker is recorded and put in WorkingState, and a coroutine advances the state's
 * transition each frame. When the transition finishes, the income goes into the first worker's
 * bag, OnWorkEnded runs, and every worker is told to stop. StopWork cancels this early and zeroes
 * the transition's progress.
 */
using System.Collections;
using System.Collections.Generic;
using game;
using UnityEngine;

namespace Interactable
{
    public class WorkerController : MonoBehaviour
    {
        private InteractableObject _self;

        public InteractableObject Self => _self ? _self : _self = GetComponent<InteractableObject>();

        public bool IsWorkTarget { get; set; }

        public List<IWorker> Workers { get; } = new List<IWorker>();
        public Coroutine WorkCoroutine { get; set; }

        /// <summary>
        /// Returns a copy, so callers may loop over it while Workers is being cleared.
        /// </summary>
        public List<IWorker> GetCurrentWorkers()
        {
            return new List<IWorker>(Workers);
        }

        internal void WorkerArrived(IWorker worker)
        {
            OnWorkerArrived(worker);
        }

        protected virtual void OnWorkerArrived(IWorker worker)
        {
            IsWorkTarget = false;
            Workers.Add(worker);
            worker.StateMachine.SetState(new WorkingState(worker, Self));
            WorkCoroutine = StartCoroutine(WorkInProgress());
        }

        protected IEnumerator WorkInProgress()
        {
            var state = Self.CurrentStateData;
            var transition = state.Transition;
            Self.StatesApi.BeginTransition(transition);
            while (!transition.Finished)
            {
                yield return null;
                // Each frame adds deltaTime divided by WorkTime: WorkTime 2 at 0.02-second frames
                // adds 0.01 and finishes after 100 frames, while WorkTime 0 finishes on the first
                // frame.
                transition.AddNormalizedProgress(state.WorkTime > 0f ? Time.deltaTime / state.WorkTime : 1f);
            }

            WorkCoroutine = null;
            var workers = GetCurrentWorkers();
            // Workers is already empty before OnWorkEnded and StopWorking run, so they see no
            // current workers.
            Workers.Clear();
            var income = state.Income.Resources;
            if (workers.Count > 0 && !income.IsEmpty())
            {
                // Only workers[0] is paid; the income is added to any bag it already carries.
                var bag = workers[0].Bag ?? new ResourceList();
                bag.AddResourceList(income);
                workers[0].Bag = bag;
            }

            OnWorkEnded();
            foreach (var worker in workers)
            {
                worker.StopWorking();
            }
        }

        internal void StopWork()
        {
            IsWorkTarget = false;
            var wasWorking = WorkCoroutine != null;
            if (WorkCoroutine != null)
            {
                StopCoroutine(WorkCoroutine);
                WorkCoroutine = null;
                Self.CurrentStateData?.Transition.Halt();
            }

            Workers.Clear();
            // OnWorkEnded fires only when a running work coroutine was actually cut off.
            if (wasWorking)
            {
                OnWorkEnded();
            }
        }

        protected virtual void OnWorkEnded()
        {
        }
    }
}
