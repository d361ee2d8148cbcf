/*
 * On entry, turns a worker toward a point offset by PlaneForwardDirection and plays its "happy"
 * animation; if the animator has no such state on layer 0, the worker goes straight back to
 * default. Nothing in this class leaves the state after the clip plays.
 */
using UnityEngine;

namespace game
{
    public class HappyAnimationState : BaseState
    {
        private static readonly int Happy = Animator.StringToHash("happy");
        private readonly IWorker _worker;

        public HappyAnimationState(IWorker worker)
        {
            _worker = worker;
        }

        public override void OnStateEnter()
        {
            var directionToHouse = _worker.transform.position - CommonIncludes.PlaneForwardDirection;
            _worker.CharacterController.SetDirection(directionToHouse);
            
            if (!_worker.CharacterController.Animator.HasState(0, Happy))
            {
                _worker.ToDefaultState();
                return;
            }
            
            _worker.CharacterController.Animator.Play(Happy);
        }
    }
}
