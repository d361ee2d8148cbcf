/*
 * Walks an NPC through a list of waypoints in a coroutine, pausing at each one and sometimes
 * playing an idle animation, until another state replaces it. IDLE settings hand over to
 * StandIdleState at once. PING_PONG runs the list back and forth, and CIRCLE wraps from the last
 * point to the first. The list is held by reference, so points the owner adds later are picked up.
 * While it has fewer than two entries, the loop waits frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class NpcWaypointsMoveBehavior : BaseState
    {
        private readonly CharacterController _characterController;
        private readonly List<Point> _movePoints;
        private readonly NpcMoveSettings _moveSettings;
        /// <summary>
        /// This is the index of the next waypoint to walk to. It starts at 0 with the direction
        /// flag false, so movement begins forward from the first point.
        /// </summary>
        private int _currentMoveIndex;
        private bool _inverseMoveDirection;

        public NpcWaypointsMoveBehavior(CharacterController characterController, List<Point> waypoints, NpcMoveSettings moveSettings)
        {
            _characterController = characterController;
            _movePoints = waypoints;
            _moveSettings = moveSettings;
        }

        public override IEnumerator Tick()
        {
            if (_moveSettings.MoveType == NpcMoveType.IDLE)
            {
                _characterController.StateMachine.SetState(new StandIdleState(_characterController));
                yield break;
            }
            while (true)
            {
                if (_movePoints.Count < 2)
                {
                    yield return null;
                    continue;
                }
                yield return _characterController.MoveToPoint(_movePoints[_currentMoveIndex]);

                if (_inverseMoveDirection)
                {
                    _currentMoveIndex--;
                }
                else
                {
                    _currentMoveIndex++;
                }

                // The flip happens when the next index reaches an end, so the end point is still
                // visited before turning. With 4 points: targets 0,1,2, then the index becomes 3
                // and flips; the walk goes to 3, 2, 1, then the index becomes 0 and flips again;
                // then 0, 1, and so on.
                if (_moveSettings.MoveType == NpcMoveType.PING_PONG)
                {
                    if (_currentMoveIndex == 0)
                    {
                        _inverseMoveDirection = !_inverseMoveDirection;
                    }

                    if (_currentMoveIndex == _movePoints.Count - 1)
                    {
                        _inverseMoveDirection = !_inverseMoveDirection;
                    }
                }
                else if (_moveSettings.MoveType == NpcMoveType.CIRCLE)
                {
                    // After the last point the index wraps to 0. With 3 points the targets are
                    // 0,1,2,0,1,...
                    if (_currentMoveIndex >= _movePoints.Count)
                    {
                        _currentMoveIndex = 0;
                    }
                }

                _characterController.StopMoving();
                yield return new WaitForSeconds(_moveSettings.PauseTimer);
                // Entries are tried in enumeration order, and each value is compared with a fresh
                // uniform roll in [0,1]. The first one that passes is played and ends the search,
                // so later entries are rarer than their values suggest. For example, with two
                // entries of 0.5 each, the second plays only 25% of the time.
                if (_moveSettings.PossibleIdleAnim.Count > 0)
                {
                    foreach (KeyValuePair<string, float> keyValue in _moveSettings.PossibleIdleAnim)
                    {
                        if (Random.Range(0f, 1f) <= keyValue.Value)
                        {
                            string animationName = keyValue.Key;
                            _characterController.Animator.Play(animationName);
                            // The frame yield lets the Animator switch to the new clip before
                            // normalizedTime is read. The loop then waits until one full play of
                            // the clip on layer 0 has elapsed.
                            yield return null;
                            while (_characterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                            {
                                yield return null;
                            }

                            break;
                        }
                    }
                }
            }
        }

        public override void OnStateEnter()
        {
            // Any motion still in progress when this state starts is halted.
            _characterController.StopMoving();
        }
    }
}
