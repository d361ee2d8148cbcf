/*
 * Moves any character to a given point at a fixed speed of 4 and turns it toward a given
 * transform. It then switches the character's state machine to an EmptyState, which ends this
 * routine.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class UnicornCoachState : BaseState
    {
        private readonly CharacterController _character;
        private readonly Point _targetPoint;
        private readonly Transform _rotateTo;

        public UnicornCoachState(CharacterController character, Point targetPoint, Transform rotateTo)
        {
            _character = character;
            _targetPoint = targetPoint;
            _rotateTo = rotateTo;
        }

        public override IEnumerator Tick()
        {
            _character.Speed = 4f;
            yield return _character.MoveToPoint(_targetPoint);
            // One frame passes after arrival before the character is stopped and turned.
            yield return null;
            _character.StopMoving();
            _character.SetDirection(_rotateTo.position, false);
            _character.StateMachine.SetState(new EmptyState());
        }
    }
}
