/*
 * Runs a werewolf that patrols its waypoints until it can chase a worker, then follows that worker
 * and scares it. A watcher coroutine started on entry calls GetWorkerTarget every frame while no
 * target is held, and the patrol loop checks CanFollowTarget between legs. If the chase ends with
 * the target lost, the werewolf returns through GoToMainState; otherwise the worker gets a
 * WerewolfEffect and the werewolf moves to EnemyAnimatedScareState.
 */
using System;
using System.Collections;
using UnityEngine;

namespace game {
    public class WerewolfBehaviorState : BaseState {
        private readonly Werewolf _werewolf;
        private IWorker _target;
        private Coroutine _targetWatchCoroutine;

        public WerewolfBehaviorState(Werewolf werewolf) {
            _werewolf = werewolf;
        }

        public override IEnumerator Tick() {
            while (!CanFollowTarget(_target)) {
                // Wraps the patrol index, so with three waypoints the order is 0, 1, 2, 0 and so
                // on.
                if (_werewolf.PatrolIndex >= _werewolf.PatrolWaypoints.Count) {
                    _werewolf.PatrolIndex = 0;
                }

                yield return _werewolf.CharacterController.MoveToPoint(_werewolf.PatrolWaypoints[_werewolf.PatrolIndex],
                    false);
                if (!CanFollowTarget(_target)) {
                    _werewolf.CharacterController.StopMoving();
                    yield return null;

                    // Pauses for a random 1 to 3 seconds at each waypoint and cuts the pause short
                    // once the watcher picks up a target.
                    float watchTime = UnityEngine.Random.Range(1f, 3f);
                    while (watchTime > 0f && _target == null) {
                        watchTime -= Time.deltaTime;
                        yield return null;
                    }

                    _werewolf.PatrolIndex++;
                }
            }

            yield return null;
            yield return _werewolf.CharacterController.FollowTarget(_target.CharacterController,
                () => CanFollowTarget(_target) == false);
            if (_target == null || CanFollowTarget(_target) == false) {
                _werewolf.GoToMainState();
                yield break;
            }

            _target.CharacterController.ApplyEffect(new WerewolfEffect(_target.CharacterController,
                float.MaxValue));
            _werewolf.StateMachine.SetState(new EnemyAnimatedScareState(_werewolf, _target));
        }

        public override void OnStateEnter() {
            _targetWatchCoroutine = _werewolf.CharacterController.StartCoroutine(TargetWatchCoroutine());
        }

        /// <summary>
        /// Returns false with no target; otherwise the road between both current road points must
        /// have no dangerous point, the target must be among the visible IScare workers, and it
        /// must report CanBeScared.
        /// </summary>
        private bool CanFollowTarget(IWorker target) {
            if (_target == null) return false;
            bool roadIsOpen = CWaypoints.Instance.GetRoadDangerousPoint(_werewolf.CharacterController.CurrentRoadPoint,
                                  target.CharacterController.CurrentRoadPoint, true) == null;
            bool isVisible = roadIsOpen && _werewolf.GetVisibleWorkersWithInterface<IScare>().Contains(target);

            return (_target as IScare).CanBeScared && isVisible;
        }

        public override void OnStateExit() {
            _werewolf.CharacterController.StopCoroutine(_targetWatchCoroutine);
            _werewolf.ReleaseWorkerTarget();
        }

        private IEnumerator TargetWatchCoroutine() {
            while (true) {
                if (_target == null) {
                    _target = _werewolf.GetWorkerTarget();
                }

                yield return null;
            }
        }
    }
}
