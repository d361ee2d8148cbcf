/*
 * An endless boar loop. When SetFieldTarget yields a target, the boar walks to its road point,
 * cancels its interaction, faces it and plays attack. On the next frame it marks the target
 * "blocked", releases it and waits 3 seconds. Without a target it wanders to a random free
 * waypoint from its current road point and waits 3 seconds. On exit the last held target is
 * released.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class BoarBehaviorState : BaseState
    {
        private readonly Boar _boar;
        private Interactable.InteractableObject _target;
        private int _patrolIndex;

        public BoarBehaviorState(Boar boar)
        {
            _boar = boar;
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                _target = _boar.SetFieldTarget();
                if (_target != null)
                {
                    yield return _boar.CharacterController.MoveToPoint(_target.RoadPoint);
                    _boar.CharacterController.StopMoving();
                    _target.CancelInteraction();
                    _boar.CharacterController.SetDirection(_target.transform.position);
                    _boar.CharacterController.Animator.Play("attack");
                    // This one-frame gap lets the attack start before the target's state changes.
                    yield return null;

                    _target.StatesApi.SetStateByName("blocked");
                    _boar.ReleaseFieldTarget(_target);
                    yield return new WaitForSeconds(3);
                }
                else
                {
                    yield return _boar.CharacterController.MoveToPoint(
                        CWaypoints.Instance.GetRandomFreePoint(_boar.CharacterController.CurrentRoadPoint));

                    _boar.CharacterController.StopMoving();
                    yield return new WaitForSeconds(3);
                }
            }
        }

        public override void OnStateExit()
        {
            _boar.ReleaseFieldTarget(_target);
        }
    }
}
