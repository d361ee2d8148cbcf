/*
 * Uses the base timed work for arriving workers, raises OnWorkStarted after the work coroutine has
 * started, and raises OnWorkStopped when the work ends or is stopped.
 */
using game;
using UnityEngine.Events;

namespace Interactable
{
    public class QuestWorkerController : WorkerController
    {
        public UnityEvent OnWorkStarted = new UnityEvent();
        public UnityEvent OnWorkStopped = new UnityEvent();

        protected override void OnWorkerArrived(IWorker worker)
        {
            base.OnWorkerArrived(worker);
            OnWorkStarted.Invoke();
        }

        protected override void OnWorkEnded()
        {
            OnWorkStopped.Invoke();
        }
    }
}
