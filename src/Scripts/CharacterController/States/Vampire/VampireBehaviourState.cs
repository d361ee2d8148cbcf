/*
 * Runs a vampire's patrol as an endless coroutine that walks its waypoints in order and wraps back
 * to the first. While the bite cooldown flag is set, each pass pauses three seconds and restarts
 * from index 0, and the flag clears once the current road point is the second waypoint. A hunting
 * routine follows a worker, infects it, releases it and may then summon. Leaving the state
 * releases the last picked target.
 */
using System.Collections;
using UnityEngine;

namespace game {
    public class VampireBehaviourState : BaseState {
        private readonly Vampire _vampire;
        private IWorker _target;
        private static readonly int SummonAction = Animator.StringToHash("summon");

        public VampireBehaviourState(Vampire vampire) {
            _vampire = vampire;
        }

        public override IEnumerator Tick() {
            while (true) {
                // Wraps the index before it is used, e.g. with three waypoints an index of 3
                // becomes 0.
                if (_vampire.PatrolIndex >= _vampire.PatrolWaypoints.Count) {
                    _vampire.PatrolIndex = 0;
                }

                if (_vampire.IsBiteCooldown) {
                    yield return new WaitForSeconds(3);
                    _vampire.PatrolIndex = 0;
                }

                // Indexes waypoint 1 directly, so the patrol list needs at least two entries.
                if (_vampire.CharacterController.CurrentRoadPoint == _vampire.PatrolWaypoints[1]) {
                    _vampire.IsBiteCooldown = false;
                }

                yield return _vampire.CharacterController.MoveToPoint(_vampire.PatrolWaypoints[_vampire.PatrolIndex],
                    false);
                _vampire.PatrolIndex++;
                _vampire.CharacterController.StopMoving();
            }
        }

        /// <summary>
        /// Returns at once when no worker target is available.
        /// </summary>
        private IEnumerator HuntForWorkers() {
            _target = _vampire.GetWorkerTarget();
            if (_target == null)
                yield break;

            yield return _vampire.CharacterController.FollowTarget(_target.CharacterController);
            _vampire.CharacterController.StopMoving();
            ((IInfect) _target).InfectMe();
            _vampire.ReleaseWorkerTarget(_target);

            if (_vampire.SummonPrefab != null && !_vampire.IsSummoned) {
                yield return Summon();
            }
        }

        private IEnumerator Summon() {
            _vampire.CharacterController.Animator.Play(SummonAction);
            // Waits one frame so the animator reports the summon state before its progress is
            // read.
            yield return null;
            // A normalizedTime of 1 means one full playthrough of the layer 0 state.
            while (_vampire.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                yield return null;
            }

            _vampire.SpawnPoint.Summon(_vampire.SummonPrefab, _vampire.SummonCount);
        }

        public override void OnStateEnter() {
            _vampire.CharacterController.StopMoving();
        }

        public override void OnStateExit() {
            _vampire.ReleaseWorkerTarget(_target);
        }
    }
}
