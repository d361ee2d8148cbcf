/*
 * Holds a worker still in the stand animation while it is removed from the unit controller's
 * worker registry. Any current target's interaction is cancelled first, and exit registers the
 * worker again.
 */
using UnityEngine;

namespace game
{
    public class WorkerAnimationWaitState : BaseState
    {
        private readonly IWorker _worker;

        public WorkerAnimationWaitState(IWorker worker)
        {
            _worker = worker;
        }

        public override void OnStateEnter()
        {
            _worker.CurrentTarget?.CancelInteraction();
            CLevelController.Instance.GetUnitController().UnregisterWorker(_worker);
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.Animator.Play("stand");
        }

        public override void OnStateExit()
        {
            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);
        }
    }
}
