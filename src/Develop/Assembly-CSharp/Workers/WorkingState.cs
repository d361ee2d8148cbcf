/*
 * Runs a worker's work animation at an interactable. It turns the worker to the target's look
 * direction, plays the animation the target's current state gives for this worker type, and
 * forwards each animation sync event to that state. Cancelling the interaction calls StopWorking,
 * and exit removes both subscriptions and makes the worker visible again.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class WorkingState : BaseState
    {
        private readonly IWorker _worker;
        private readonly InteractableObject _target;

        public WorkingState(IWorker worker, Interactable.InteractableObject target)
        {
            _worker = worker;
            _target = target;
        }

        public override void OnStateEnter()
        {
          
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.SetDirection(_target.LookDirection);
            // The target's CurrentStateData must be non-null on entry and for every sync event,
            // because both read it.
            _worker.CharacterController.PlayAnimation(_target.CurrentStateData.GetAnimationByWorkerType(_worker.WorkerType));
            _target.CancelInteractionDelegates.Add(OnInteractionCanceled);
            _worker.CharacterController.AnimationSyncEvent.AddListener(ProcessAnimationSync);
        }

        private void OnInteractionCanceled()
        {
            _worker.StopWorking();
        }

        public override void OnStateExit()
        {
            _target.CancelInteractionDelegates.Remove(OnInteractionCanceled);
            _worker.CharacterController.AnimationSyncEvent.RemoveListener(ProcessAnimationSync);
            _worker.CharacterController.IsVisible = true;
        }

        private void ProcessAnimationSync()
        {
            _target.CurrentStateData.TriggerAnimationSync();
        }
        
        
    }
}
