/*
 * Holds a worker inside a trap. Entering cancels its current target, stops it, plays stand,
 * disables its collider, unregisters it and snaps it to the trap's road point. After one frame,
 * Tick subscribes to the trap finishing all its states, which sends the worker to
 * AwakeAnimationState. Tick then yields forever, so only that event or another SetState ends the
 * state. Exit restores the collider and the registration.
 */
using UnityEngine;

namespace game
{
    public class WorkerTrappedState : BaseState
    {
        private readonly IWorker _worker;
        private readonly Interactable.InteractableObject _trapInteractable;

        public WorkerTrappedState(IWorker worker, Interactable.InteractableObject trapInteractable)
        {
            _worker = worker;
            _trapInteractable = trapInteractable;
        }

        public override System.Collections.IEnumerator Tick()
        {
            yield return null;
            _trapInteractable.StatesApi.OnAllStatesFinished.AddListener(() =>
            {
                _worker.StateMachine.SetState(new AwakeAnimationState(_worker));
            });

            while (true) yield return null;
        }

        public override void OnStateEnter()
        {
            if (_worker.CurrentTarget != null)
            {
                _worker.CurrentTarget.CancelInteraction();
            }
            _worker.CharacterController.StopMoving();
            _worker.CharacterController.Animator.Play("stand");
            _worker.CharacterController.Collider.enabled = false;
            CLevelController.Instance.GetUnitController().UnregisterWorker(_worker);
            _worker.CharacterController.SetCurrentPosition(_trapInteractable.RoadPoint.Position);
        }

        public override void OnStateExit()
        {
            _worker.CharacterController.Collider.enabled = true;
            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);
        }
    }
}
