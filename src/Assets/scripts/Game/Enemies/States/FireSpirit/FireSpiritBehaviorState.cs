/*
 * Drives a fire spirit that repeatedly asks for a flame target and walks to it. It faces the
 * flame, plays its attack clip to the end, reactivates and resets the flame and passes it to
 * ReleaseTarget. With no target it wanders to a random free road point and stops before searching
 * again. The target is kept in a field so that exiting mid-action can still release it.
 */
using System.Collections;
using Interactable;

namespace game
{
    public class FireSpiritBehaviorState : BaseState
    {
        private readonly FireSpirit _fireSpirit;
        private InteractableObject _targetFlame;

        public FireSpiritBehaviorState(FireSpirit fireSpirit)
        {
            _fireSpirit = fireSpirit;
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                // SetTarget is asked again on every loop, and each non-null result goes back
                // through ReleaseTarget after the attack or on exit.
                _targetFlame = _fireSpirit.SetTarget();

                if (_targetFlame != null)
                {
                    yield return _fireSpirit.CharacterController.MoveToPoint(_targetFlame.RoadPoint, true);
                    _fireSpirit.CharacterController.SetDirection(_targetFlame.transform.position);
                    _fireSpirit.CharacterController.Animator.Play("attack");
                    // One frame lets the Animator enter the attack state before its progress is
                    // polled.
                    yield return null;

                    while (_fireSpirit.CharacterController.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
                    {
                        yield return null;
                    }

                    // The flame object is activated before ResetMe, so the reset runs on an active
                    // object.
                    _targetFlame.gameObject.SetActive(true);
                    _targetFlame.ResetMe();
                    _fireSpirit.ReleaseTarget(_targetFlame);
                }
                else
                {
                    yield return _fireSpirit.CharacterController.MoveToPoint(CWaypoints.Instance.GetRandomFreePoint(_fireSpirit.CharacterController.CurrentRoadPoint, true), true);
                    _fireSpirit.CharacterController.StopMoving();
                    yield return null;
                }
            }
        }

        public override void OnStateExit()
        {
            if (_targetFlame != null)
            {
                _fireSpirit.ReleaseTarget(_targetFlame);
                _targetFlame = null;
            }
        }
    }
}
