/*
 * Runs worker arrival like the base WorkerController, but puts the worker in BuildingWorkingState
 * and raises OnBuildingWorkStarted and OnBuildingWorkStopped around the work.
 */
using game;
using UnityEngine.Events;

namespace Interactable
{
    public class BuildingWorkerController : WorkerController
    {
        public UnityEvent OnBuildingWorkStarted = new UnityEvent();
        public UnityEvent OnBuildingWorkStopped = new UnityEvent();

        protected override void OnWorkerArrived(IWorker worker)
        {
            IsWorkTarget = false;
            Workers.Add(worker);
            worker.StateMachine.SetState(new BuildingWorkingState(worker));
            // Raised before the work coroutine starts, so listeners run before WorkInProgress
            // begins the state's transition.
            OnBuildingWorkStarted.Invoke();
            WorkCoroutine = StartCoroutine(WorkInProgress());
        }

        protected override void OnWorkEnded()
        {
            OnBuildingWorkStopped.Invoke();
        }
    }
}
