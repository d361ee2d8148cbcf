/*
 * Sets a Kirenean doe against the arriving worker: on entry it stops, turns toward the worker's
 * position and plays the attack animation.
 */
using game;
using UnityEngine;

namespace game {
    public class KireneanDoeAttackedState : BaseState {
        private readonly KireneanDoe _doe;
        private readonly IWorker _worker;

        public KireneanDoeAttackedState(KireneanDoe doe, IWorker worker) {
            _doe = doe;
            _worker = worker;
        }

        public override void OnStateEnter() {
            _doe.StopMoving();
            _doe.SetDirection(_worker.transform.position, false);
            _doe.Animator.Play("attack");
        }
    }
}
