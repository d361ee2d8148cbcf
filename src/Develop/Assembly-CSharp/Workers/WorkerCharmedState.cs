/*
 * Makes a worker trail a succubus at a distance until the succubus is defeated, then wakes it
 * through AwakeAnimationState. While charmed, the worker is removed from the unit controller's
 * registry. Exit re-registers it and removes the defeat listener added on entry.
 */
using System.Collections;
using Interactable;
using UnityEngine;

namespace game
{
    public class WorkerCharmedState : BaseState
    {
        private readonly IWorker _worker;
        private readonly Succubus _succubus;

        public WorkerCharmedState(IWorker worker, Succubus succubus)
        {
            _worker = worker;
            _succubus = succubus;
        }

        public override IEnumerator Tick()
        {
            yield return null;
            // The speed is copied once, after one frame, so later changes to the succubus's speed
            // are not matched.
            _worker.CharacterController.Speed = _succubus.CharacterController.Speed;
            _worker.CharacterController.Animator.Play("captivated");
            yield return _worker.CharacterController.FollowTargetAtDistance(_succubus.CharacterController);
        }

        public override void OnStateExit()
        {
            _succubus.OnDefeated.RemoveListener(OnDefeated);
            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);
        }

        public override void OnStateEnter()
        {
            _succubus.OnDefeated.AddListener(OnDefeated);
            CLevelController.Instance.GetUnitController().UnregisterWorker(_worker);
        }

        private void OnDefeated(IEnemy enemy)
        {
            _worker.StateMachine.SetState(new AwakeAnimationState(_worker));
        }
    }
}
