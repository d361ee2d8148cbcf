/*
 * Walks the worker home while the pig moves to the same home point on its own coroutine. The pig's
 * state machine is emptied and its speed matched to the worker's. On arrival the worker enters
 * HomeIdleState, and exit stops the pig, turns it and starts its interactable's manual time state.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class WorkerCarryPigState : BaseState
    {
        private readonly Pig _pig;
        private readonly IWorker _worker;

        public WorkerCarryPigState(IWorker worker, Pig pig)
        {
            _pig = pig;
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            yield return _worker.CharacterController.MoveToPoint(_worker.HomePoint);
            _worker.StateMachine.SetState(new HomeIdleState(_worker));
        }

        public override void OnStateEnter()
        {
            _pig.StateMachine.SetState(new EmptyState());
            // The speed is copied once, so the pig keeps pace only while the worker's speed stays
            // the same.
            _pig.Speed = _worker.CharacterController.Speed;
            _pig.StartCoroutine(_pig.MoveToPoint(_worker.HomePoint));
        }

        public override void OnStateExit()
        {
            _pig.StopMoving();
            _pig.RotateFace();
            _pig.InteractableObject.ActivateManualTimeState();
        }
    }
}
