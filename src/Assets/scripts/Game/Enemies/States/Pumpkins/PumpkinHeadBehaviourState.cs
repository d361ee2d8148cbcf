/*
 * Runs a pumpkin head through a hidden phase, a wake-up and an endless patrol. Tick first shows
 * the hidden texture and turns interaction off, then waits StartDuration. After that it switches
 * to the active texture, plays the wake-up animation and fires OnWakeUp. One second later it loops
 * over PatrolWaypoints until IsStopped is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class PumpkinHeadBehaviourState : BaseState
    {
        private PumpkinHead _pumpkinHead;

        private readonly List<Point> _path;
        private int _currentPathIndex;

        public PumpkinHeadBehaviourState(PumpkinHead pumpkinHead)
        {
            _pumpkinHead = pumpkinHead;
            _path = pumpkinHead.PatrolWaypoints;
        }

        public override IEnumerator Tick()
        {
            _pumpkinHead.CharacterController.SetStartRotation(Quaternion.Euler(0f, -90f, 35.7f));
            _pumpkinHead.Interaction.IsInteractionDisabled = true;
            _pumpkinHead.PropertyBlockHolder.MainTex = _pumpkinHead.HiddenTex;
            // An animator speed of zero holds the pose still until the wake-up.
            _pumpkinHead.CharacterController.Animator.speed = 0f;

            _currentPathIndex = 0;
            yield return new WaitForSeconds(_pumpkinHead.StartDuration);
            _pumpkinHead.IsActivated = true;
            _pumpkinHead.Interaction.IsInteractionDisabled = false;
            _pumpkinHead.PropertyBlockHolder.MainTex = _pumpkinHead.ActiveTex;
            _pumpkinHead.CharacterController.Animator.speed = 1f;
            _pumpkinHead.CharacterController.Animator.Play("wake_up");
            _pumpkinHead.OnWakeUp.Invoke();

            yield return new WaitForSeconds(1f);

            // IsStopped is checked only between moves, so a stop takes effect once the current
            // waypoint has been reached.
            while (!_pumpkinHead.IsStopped)
            {
                // Wraps the index so the patrol cycles: with three waypoints it visits 0, 1 and 2,
                // then 0 again.
                if(_currentPathIndex >= _path.Count)
                {
                    _currentPathIndex = 0;
                }

                yield return _pumpkinHead.CharacterController.MoveToPoint(_path[_currentPathIndex]);
                _currentPathIndex++;
            }

            _pumpkinHead.CharacterController.StopMoving();
        }

        public override void OnStateEnter()
        {
        }

        public override void OnStateExit()
        {
            _pumpkinHead.CharacterController.StopMoving();
        }
    }
}
