/*
 * Runs a wolf that patrols without end: after each waypoint it stops, waits, then tries a hunt. A
 * hunt picks a worker target, follows it, scares it through IScare and releases it; when
 * SummonPrefab is set and IsSummoned is false, the wolf then plays the summon animation and passes
 * SummonPrefab and SummonCount to SpawnPoint.Summon.
 */
using System.Collections;
using UnityEngine;

namespace game {
    public class WolfBehaviorState : BaseState {
        private readonly Wolf _wolf;
        private IWorker _target;
        private static readonly int SummonAction = Animator.StringToHash("summon");

        public WolfBehaviorState(Wolf wolf) {
            _wolf = wolf;
        }

        public override IEnumerator Tick() {
            while (true) {
                if (_wolf.PatrolIndex >= _wolf.PatrolWaypoints.Count) {
                    _wolf.PatrolIndex = 0;
                }

                yield return _wolf.CharacterController.MoveToPoint(_wolf.PatrolWaypoints[_wolf.PatrolIndex], false);
                _wolf.PatrolIndex++;
                _wolf.CharacterController.StopMoving();

                // The pause is 2 seconds shifted by a random amount from -1 to 1, so it lasts
                // between 1 and 3 seconds.
                float delay = 2f + UnityEngine.Random.Range(-1f, 1f);
                yield return new WaitForSeconds(delay);

                yield return HuntForWorkers();
            }
        }

        private IEnumerator HuntForWorkers() {
            _target = _wolf.GetWorkerTarget();
            // When no target is available the hunt ends and patrolling goes on at the next
            // waypoint.
            if (_target == null)
                yield break;

            yield return _wolf.CharacterController.FollowTarget(_target.CharacterController);
            _wolf.CharacterController.StopMoving();
            ((IScare) _target).ScareMe();
            _wolf.ReleaseWorkerTarget(_target);

            if (_wolf.SummonPrefab != null && !_wolf.IsSummoned) {
                yield return Summon();
            }
        }

        private IEnumerator Summon() {
            _wolf.CharacterController.Animator.Play(SummonAction);
            // One frame lets Animator.Play take effect before normalizedTime is polled until the
            // summon clip has played once.
            yield return null;
            while (_wolf.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
                yield return null;
            }

            _wolf.SpawnPoint.Summon(_wolf.SummonPrefab, _wolf.SummonCount);
        }

        public override void OnStateEnter() {
            _wolf.CharacterController.StopMoving();
        }

        public override void OnStateExit() {
            _wolf.ReleaseWorkerTarget(_target);
        }
    }
}
